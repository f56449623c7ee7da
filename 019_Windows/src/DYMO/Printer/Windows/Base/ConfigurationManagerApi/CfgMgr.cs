/*
 * Wraps the Windows Configuration Manager API in static helpers that turn error codes into empty
 * sequences, null, empty strings, zero or false. GetDevInstId turns an instance ID string into a
 * DEVINST handle, and GetDeviceInstancePath turns a handle back into its ID. Handles walk the
 * device tree through the parent, child and sibling helpers and feed the property, status and
 * removal calls. Variable-size data is read in two calls: first for the size, then into a buffer
 * of that size. ID and interface lists arrive as strings packed one after another, each ending in
 * a null, and ParseMultiLineDoubleZeroString splits them.
 */
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32;
using Windows.Win32.Devices.DeviceAndDriverInstallation;
using Windows.Win32.Devices.Properties;
using Windows.Win32.Foundation;

namespace DYMO.Printer.Windows.Base.ConfigurationManagerApi;

[SupportedOSPlatform("windows5.0")]
public static class CfgMgr
{
    /// <summary>
    /// Locates the root of the device tree (a null device ID with normal flags) and re-enumerates
    /// it synchronously, asking Plug and Play to retry installations that failed. Returns true only
    /// when both calls succeed.
    /// </summary>
    public static unsafe bool ScanForHardwareChanges()
    {
        var locateErr = PInvoke.CM_Locate_DevNode(out var dnDevInst, default, CM_LOCATE_DEVNODE_FLAGS.CM_LOCATE_DEVNODE_NORMAL);
        if (locateErr != CONFIGRET.CR_SUCCESS) // Success is zero.
            return false;

        var reenumErr = PInvoke.CM_Reenumerate_DevNode(dnDevInst, CM_REENUMERATE_FLAGS.CM_REENUMERATE_SYNCHRONOUS | CM_REENUMERATE_FLAGS.CM_REENUMERATE_RETRY_INSTALLATION);
        return reenumErr == CONFIGRET.CR_SUCCESS; // 0 means "no error".
    }
    
    /// <summary>
    /// DEVPROPKEY and PROPERTYKEY share one layout, a GUID plus a property ID, so the key is
    /// reinterpreted in place instead of being converted field by field.
    /// </summary>
    [SupportedOSPlatform("windows5.1.2600")]
    internal static unsafe string? GetCanonicalName(DEVPROPKEY key)
    {
        var result = PInvoke.PSGetNameFromPropertyKey(in Unsafe.As<DEVPROPKEY, PROPERTYKEY>(ref key), out var pName);
        if (result.Failed)
            return null;
        
        // PSGetNameFromPropertyKey allocates the name with the COM task allocator, so it is freed
        // with CoTaskMemFree after the managed string has been built, and also if building it
        // throws.
        try
        {
            return pName.ToString();
        }
        finally
        {
            PInvoke.CoTaskMemFree(pName.Value);
        }
    }

    /// <summary>
    /// Splits a list of null-terminated strings that ends with an extra null. For example,
    /// "A\0B\0\0" yields "A" (nulls at index 1), then "B" from the remainder "B\0\0", and then the
    /// remainder "\0" has its null at index 0, which ends the loop. Reaching the end of the buffer
    /// also stops it.
    /// </summary>
    private static IEnumerable<string> ParseMultiLineDoubleZeroString(char[] buffer)
    {
        var newBuf = new List<string>();
        var remBuf = buffer.AsSpan();
        do
        {
            var leftPart = remBuf.IndexOf('\0');
            if (leftPart == 0)
                break; // netstop (two zeroes at the end)

            var newEntry = new string(remBuf.Slice(0, leftPart));
            newBuf.Add(newEntry);
            remBuf = remBuf.Slice(leftPart + 1);
        } while (remBuf.Length > 0);

        return newBuf;
    }

    /// <summary>
    /// Asks for the number of keys on the interface with no buffer. CR_BUFFER_SMALL is the expected
    /// answer, and any other result, success included, yields an empty sequence. The second call
    /// fills an array of the reported count.
    /// </summary>
    [SupportedOSPlatform("windows6.0.6000")]
    internal static IEnumerable<DEVPROPKEY> GetDeviceInterfacePropertyKeys(string deviceInstancePath)
    {
        {
            CONFIGRET configRet = 0;
            uint pulPropertyKeyCount = 0;
            configRet = PInvoke.CM_Get_Device_Interface_Property_Keys(deviceInstancePath, default, ref pulPropertyKeyCount, 0);
            if (configRet != CONFIGRET.CR_BUFFER_SMALL)
                return [];
            
            Span<DEVPROPKEY> keys = new DEVPROPKEY[pulPropertyKeyCount];
            configRet = PInvoke.CM_Get_Device_Interface_Property_Keys(deviceInstancePath, keys, ref pulPropertyKeyCount, 0);
            if (configRet != CONFIGRET.CR_SUCCESS)
                return [];
            
            return keys.ToArray();
        }
    }

    /// <summary>
    /// Reads the raw bytes of a DEVPROP_TYPE_STRING property and views them as UTF-16. A 10-byte
    /// value is five chars, the last of which is the terminating null, so four reach the string.
    /// </summary>
    [SupportedOSPlatform("windows6.0.6000")]
    internal static string? GetDeviceInterfaceStringProperty(DEVPROPKEY key, string deviceInstancePath)
    {
        byte[]? bytes = GetDeviceInterfaceProperty(key, DEVPROPTYPE.DEVPROP_TYPE_STRING, deviceInstancePath);
        if (bytes is null)
            return null;

        Span<char> span = MemoryMarshal.Cast<byte, char>(bytes.AsSpan());
        // The terminator is dropped so it does not become part of the .NET string.
        if (span.Length > 0 && span[^1] == '\0')
            span = span[..^1];

        return new string(span);
    }

    /// <summary>
    /// Null means the property is missing or is not a GUID. The bytes go straight to the Guid
    /// constructor, which accepts exactly 16.
    /// </summary>
    [SupportedOSPlatform("windows6.0.6000")]
    internal static Guid? GetDeviceInterfaceGuidProperty(DEVPROPKEY key, string deviceInstancePath)
    {
        byte[]? bytes = GetDeviceInterfaceProperty(key, DEVPROPTYPE.DEVPROP_TYPE_GUID, deviceInstancePath);
        if (bytes is null)
            return null;
        
        return new Guid(bytes);
    }

    /// <summary>
    /// Serves both the string and GUID readers. The first call uses an empty buffer to learn the
    /// byte size and the stored type. A type other than the one requested returns null before
    /// anything is allocated, so callers never reinterpret bytes of another kind.
    /// </summary>
    [SupportedOSPlatform("windows6.0.6000")]
    private static unsafe byte[]? GetDeviceInterfaceProperty(DEVPROPKEY key, DEVPROPTYPE type, string deviceInstancePath)
    {
        CONFIGRET configRet;
        uint size = 0;
        configRet = PInvoke.CM_Get_Device_Interface_Property(deviceInstancePath, in key, out var propType, [ ], ref size, 0);
        if (configRet != CONFIGRET.CR_BUFFER_SMALL)
            return null;

        if (propType != type)
            return null;
        
        var bytes = new byte[size];
        Span<byte> span = bytes;
        configRet = PInvoke.CM_Get_Device_Interface_Property(deviceInstancePath, in key, out propType, span, ref size, 0);
        if (configRet != CONFIGRET.CR_SUCCESS)
            return null;
        
        return bytes;
    }

    /// <summary>
    /// Asks for the length of the ID first, then reads the ID into a char array of that length.
    /// Either failure gives an empty string rather than null.
    /// </summary>
    public static string GetDeviceInstancePath(uint devInst)
    {
        CONFIGRET configRet;
        uint size;
        
        configRet = PInvoke.CM_Get_Device_ID_Size(out size, devInst, 0);
        if (configRet != CONFIGRET.CR_SUCCESS) // Success is zero.
            return string.Empty;
        
        var buffer = new char[size];
        configRet = PInvoke.CM_Get_Device_IDW(devInst, buffer, 0);
        if (configRet != CONFIGRET.CR_SUCCESS) // Success is zero.
            return string.Empty;
        
        return new string(buffer);
    }
    
    // DEVINST is defined as uint
    public static unsafe uint GetDevInstId(string devInst)
    {
        // A pinned .NET string is null-terminated in memory, so its pointer serves as a wide C
        // string. PHANTOM also finds devices that are known but not present, so a nonzero handle
        // does not mean the device is connected, while 0 means the lookup failed.
        fixed (char* devInstPtr = devInst)
        {
            CONFIGRET configRet;
            configRet = PInvoke.CM_Locate_DevNode(out var dnDevInst, new PWSTR(devInstPtr), CM_LOCATE_DEVNODE_FLAGS.CM_LOCATE_DEVNODE_PHANTOM);
            if (configRet != CONFIGRET.CR_SUCCESS) // Success is zero.
                return 0;

            return dnDevInst;
        }
    }

    /// <summary>
    /// Returns 0 when the node has no parent or the call fails, so 0 doubles as the end marker when
    /// walking the tree.
    /// </summary>
    public static uint GetParentInstanceId(uint devInst)
    {
        CONFIGRET configRet;
        configRet = PInvoke.CM_Get_Parent(out var dnDevInst, devInst, 0);
        if (configRet != CONFIGRET.CR_SUCCESS) // Success is zero.
            return 0;

        return dnDevInst;
    }
    
    /// <summary>
    /// The first child is the start of a walk over children; GetSiblingInstanceId then steps
    /// through the rest until it returns 0.
    /// </summary>
    public static uint GetChildInstanceId(uint devInst)
    {
        CONFIGRET configRet;
        configRet = PInvoke.CM_Get_Child(out var dnDevInst, devInst, 0);
        if (configRet != CONFIGRET.CR_SUCCESS) // Success is zero.
            return 0;

        return dnDevInst;
    }
    
    /// <summary>
    /// Returns 0 after the last sibling, which ends a walk over children.
    /// </summary>
    public static uint GetSiblingInstanceId(uint devInst)
    {
        CONFIGRET configRet;
        configRet = PInvoke.CM_Get_Sibling(out var dnDevInst, devInst, 0);
        if (configRet != CONFIGRET.CR_SUCCESS) // Success is zero.
            return 0;

        return dnDevInst;
    }

    /// <summary>
    /// Lists the instance IDs of devices in the printer setup class. By default only devices that
    /// are present are listed.
    /// </summary>
    public static IEnumerable<string> EnumerateDevices(bool connectedOnly = true)
    {
        return EnumerateDevicesByDevClass(global::Windows.Win32.PInvoke.GUID_DEVCLASS_PRINTER, connectedOnly);
    }

    /// <summary>
    /// The two filter bits are added independently. With a class and connectedOnly the flags are
    /// 0x100 | 0x200 = 0x300, and with neither they are 0, which lists every device.
    /// </summary>
    public static unsafe IEnumerable<string> EnumerateDevicesByDevClass(Guid? devClassGuid, bool connectedOnly = true)
    {
        CONFIGRET configRet;
        uint size;

        uint flags = 0;
        if (connectedOnly)
            flags |= 0x00000100; // CM_GETIDLIST_FILTER_PRESENT

        if (devClassGuid is not null)
            flags |= 0x00000200; // CM_GETIDLIST_FILTER_CLASS

        // The class filter takes the GUID in its braced form. Without a GUID the filter is null,
        // matching the class bit being left clear.
        var filter = devClassGuid?.ToString("B");
        // This size call succeeds outright and reports the char count of the whole list, including
        // the final extra null.
        configRet = PInvoke.CM_Get_Device_ID_List_Size(out size, filter, flags);
        if (configRet != CONFIGRET.CR_SUCCESS) // Success is zero.
            return [];

        var buffer = new char[size];
        
        // The buffer is pinned so the API can write the list straight into the managed array.
        fixed (char* bufferPtr = buffer)
        {
            configRet = PInvoke.CM_Get_Device_ID_List(filter, new PZZWSTR(bufferPtr), size, flags);
            if (configRet != CONFIGRET.CR_SUCCESS) // Success is zero.
                return [];
        }
        
        return ParseMultiLineDoubleZeroString(buffer);
    }

    /// <summary>
    /// The USB print interface paths of a device instance (present ones only, unless
    /// <paramref name="connectedOnly"/> is false).
    /// </summary>
    public static unsafe IEnumerable<string> EnumerateDeviceInterfaces(string deviceInstancePath, bool connectedOnly = true)
    {
        // PRESENT lists only interfaces that are currently enabled; ALL_DEVICES also includes
        // interfaces of devices that are not present.
        var flags = connectedOnly
            ? CM_GET_DEVICE_INTERFACE_LIST_FLAGS.CM_GET_DEVICE_INTERFACE_LIST_PRESENT
            : CM_GET_DEVICE_INTERFACE_LIST_FLAGS.CM_GET_DEVICE_INTERFACE_LIST_ALL_DEVICES;

        // The instance path is pinned once and reused for both calls on every pass of the loop.
        fixed (char* deviceIdPtr = deviceInstancePath)
        {
            CONFIGRET configRet;
            char[] buffer;
            do
            {
                // Each pass reads the size again and allocates a new buffer. Only CR_BUFFER_SMALL
                // repeats the pass; any other failure ends in an empty sequence.
                configRet = PInvoke.CM_Get_Device_Interface_List_Size(out var size, global::Windows.Win32.PInvoke.GUID_DEVINTERFACE_USBPRINT, new PWSTR(deviceIdPtr), flags);
                if (configRet != CONFIGRET.CR_SUCCESS)
                    return [];

                buffer = new char[size];
                fixed (char* bufferPtr = buffer)
                {
                    // An interface arriving between the two calls makes the list outgrow the buffer: size it again.
                    configRet = PInvoke.CM_Get_Device_Interface_List(global::Windows.Win32.PInvoke.GUID_DEVINTERFACE_USBPRINT, new PWSTR(deviceIdPtr), new PZZWSTR(bufferPtr), size, flags);
                }
            } while (configRet == CONFIGRET.CR_BUFFER_SMALL);

            return configRet == CONFIGRET.CR_SUCCESS ? ParseMultiLineDoubleZeroString(buffer) : [];
        }
    }

    /// <summary>
    /// Uses the same count-then-fill sequence as GetDeviceInterfacePropertyKeys, addressed by a
    /// DEVINST handle instead of an interface path.
    /// </summary>
    [SupportedOSPlatform("windows6.0.6000")]
    internal static IEnumerable<DEVPROPKEY> GetDeviceNodePropertyKeys(uint deviceInstanceId)
    {
        {
            CONFIGRET configRet = 0;
            uint pulPropertyKeyCount = 0;
            configRet = PInvoke.CM_Get_DevNode_Property_Keys(deviceInstanceId, default, ref pulPropertyKeyCount, 0);
            if (configRet != CONFIGRET.CR_BUFFER_SMALL)
                return [];
            
            Span<DEVPROPKEY> keys = new DEVPROPKEY[pulPropertyKeyCount];
            configRet = PInvoke.CM_Get_DevNode_Property_Keys(deviceInstanceId, keys, ref pulPropertyKeyCount, 0);
            if (configRet != CONFIGRET.CR_SUCCESS)
                return [];
            
            return keys.ToArray();
        }
    }

    /// <summary>
    /// Performs the same byte-to-UTF-16 conversion as GetDeviceInterfaceStringProperty and drops a
    /// trailing null.
    /// </summary>
    [SupportedOSPlatform("windows6.0.6000")]
    internal static string? GetDeviceNodeStringProperty(DEVPROPKEY key, uint deviceInstanceId)
    {
        byte[]? bytes = GetDeviceNodeProperty(key, DEVPROPTYPE.DEVPROP_TYPE_STRING, deviceInstanceId);
        if (bytes is null)
            return null;

        Span<char> span = MemoryMarshal.Cast<byte, char>(bytes.AsSpan());
        if (span[^1] == '\0')
            span = span[..^1];

        return new string(span);
    }

    /// <summary>
    /// Null means the property is missing or is not of GUID type.
    /// </summary>
    [SupportedOSPlatform("windows6.0.6000")]
    internal static Guid? GetDeviceNodeGuidProperty(DEVPROPKEY key, uint deviceInstanceId)
    {
        byte[]? bytes = GetDeviceNodeProperty(key, DEVPROPTYPE.DEVPROP_TYPE_GUID, deviceInstanceId);
        if (bytes is null)
            return null;
        
        return new Guid(bytes);
    }
    
    /// <summary>
    /// The status flags and problem code come from the API. The bool reports only whether the query
    /// itself succeeded, so the out values describe the device when it is true.
    /// </summary>
    internal static bool GetDeviceNodeStatus(uint deviceInstanceId, out CM_DEVNODE_STATUS_FLAGS status, out CM_PROB problem)
    {
        var configRet = PInvoke.CM_Get_DevNode_Status(out status, out problem, deviceInstanceId, 0);
        
        return configRet == CONFIGRET.CR_SUCCESS;
    }

    /// <summary>
    /// True only when the API reports CR_SUCCESS.
    /// </summary>
    public static bool UninstallDeviceNode(uint deviceInstanceId)
    {
        var configRet = PInvoke.CM_Uninstall_DevNode(deviceInstanceId, 0);
        
        return configRet == CONFIGRET.CR_SUCCESS;
    }
    
    /// <summary>
    /// A 260-char buffer receives the name of a component that vetoes the removal. That name and
    /// the veto type are discarded, so a veto shows up only as false.
    /// </summary>
    public static bool RemoveDeviceSubTree(uint deviceInstanceId)
    {
        var buffer = new char[260];
        var configRet = PInvoke.CM_Query_And_Remove_SubTree(deviceInstanceId, out var vetoType, buffer, 0);
        
        return configRet == CONFIGRET.CR_SUCCESS;
    }

    /// <summary>
    /// Uses the same two-call pattern and type check as GetDeviceInterfaceProperty, addressed by a
    /// DEVINST handle.
    /// </summary>
    [SupportedOSPlatform("windows6.0.6000")]
    private static unsafe byte[]? GetDeviceNodeProperty(DEVPROPKEY key, DEVPROPTYPE type, uint deviceInstanceId)
    {
        CONFIGRET configRet;
        uint size = 0;
        configRet = PInvoke.CM_Get_DevNode_Property(deviceInstanceId, in key, out var propType, [ ], ref size, 0);
        if (configRet != CONFIGRET.CR_BUFFER_SMALL)
            return null;

        if (propType != type)
            return null;
        
        var bytes = new byte[size];
        Span<byte> span = bytes;
        configRet = PInvoke.CM_Get_DevNode_Property(deviceInstanceId, in key, out propType, span, ref size, 0);
        if (configRet != CONFIGRET.CR_SUCCESS)
            return null;
        
        return bytes;
    }
}
