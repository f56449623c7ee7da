/*
 * Wraps Windows configuration manager and kernel32 calls so managed code can list device instance
 * and interface IDs, walk the device tree, read device properties and status, watch for arrival
 * and removal, remove a device subtree, and open and read device handles. Most methods are thin
 * overloads that pin managed arguments (strings, spans, in/out/ref values) with fixed and forward
 * the pointers to a pointer-level import. Sizing follows a two-call order: a size query comes
 * first, then a fetch into a buffer of that size. Notification registration and ReadFile tie
 * native handles to SafeHandle objects, so lifetime follows those objects. Nothing here holds
 * state; every member is static.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using Windows.Win32.Foundation;
using Windows.Win32.Devices.DeviceAndDriverInstallation;

namespace Windows.Win32
{
    internal static unsafe partial class PInvoke
    {
        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Device_ID_List(System.String, Windows.Win32.Foundation.PZZWSTR, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_ID_List([global::System.Runtime.InteropServices.Optional] string pszFilter, Windows.Win32.Foundation.PZZWSTR Buffer, uint BufferLen, uint ulFlags)
        {
            // A null pszFilter pins to a null pointer, so leaving the filter out lists every
            // device instance ID; Buffer receives a double-null-terminated list and BufferLen
            // counts chars, not bytes.
            fixed (char* pszFilterLocal = pszFilter)
            {
                return CM_Get_Device_ID_List(pszFilterLocal, Buffer, BufferLen, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Device_ID_List_Size(System.UInt32*, System.String, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_ID_List_Size(out uint pulLen, [global::System.Runtime.InteropServices.Optional] string pszFilter, uint ulFlags)
        {
            // Use the same filter and flags as the later CM_Get_Device_ID_List call: pulLen is the
            // char count to allocate, terminators included, so a result of 120 means a 120-char
            // buffer passed with BufferLen 120.
            fixed (char* pszFilterLocal = pszFilter)
            fixed (uint* pulLenLocal = &pulLen)
            {
                return CM_Get_Device_ID_List_Size(pulLenLocal, pszFilterLocal, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Device_Interface_List(System.Guid*, Windows.Win32.Foundation.PWSTR, Windows.Win32.Foundation.PZZWSTR, System.UInt32, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_GET_DEVICE_INTERFACE_LIST_FLAGS)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_Interface_List(in global::System.Guid InterfaceClassGuid, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.PWSTR pDeviceID, Windows.Win32.Foundation.PZZWSTR Buffer, uint BufferLen, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_GET_DEVICE_INTERFACE_LIST_FLAGS ulFlags)
        {
            // The in parameter passes the caller's Guid by reference, and fixed keeps its address
            // stable only for the duration of the native call.
            fixed (global::System.Guid* InterfaceClassGuidLocal = &InterfaceClassGuid)
            {
                // A default pDeviceID narrows nothing and lists interfaces of every device; the
                // list can grow between the size query and this call, which shows up as a
                // buffer-too-small result and calls for sizing again.
                return CM_Get_Device_Interface_List(InterfaceClassGuidLocal, pDeviceID, Buffer, BufferLen, ulFlags);
            }
        }

        /// <summary>
        /// SetLastError is false because configuration manager calls report failure through the
        /// CONFIGRET return value rather than the thread's last error.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_Interface_ListW", SetLastError = false)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static partial Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_Interface_List(global::System.Guid* InterfaceClassGuid, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.PWSTR pDeviceID, Windows.Win32.Foundation.PZZWSTR Buffer, uint BufferLen, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_GET_DEVICE_INTERFACE_LIST_FLAGS ulFlags);

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Device_Interface_List_Size(System.UInt32*, System.Guid*, Windows.Win32.Foundation.PWSTR, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_GET_DEVICE_INTERFACE_LIST_FLAGS)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_Interface_List_Size(out uint pulLen, in global::System.Guid InterfaceClassGuid, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.PWSTR pDeviceID, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_GET_DEVICE_INTERFACE_LIST_FLAGS ulFlags)
        {
            // The fixed blocks are nested so both the Guid and the out length stay pinned for the
            // whole call, and the length is written straight into the caller's variable.
            fixed (global::System.Guid* InterfaceClassGuidLocal = &InterfaceClassGuid)
            fixed (uint* pulLenLocal = &pulLen)
            {
                return CM_Get_Device_Interface_List_Size(pulLenLocal, InterfaceClassGuidLocal, pDeviceID, ulFlags);
            }
        }

        /// <summary>
        /// DllImportSearchPath.System32 limits loading CFGMGR32.dll to the system directory, and
        /// the W entry point matches the char-based PWSTR and PZZWSTR arguments.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("CFGMGR32.dll", EntryPoint = "CM_Get_Device_Interface_List_SizeW", SetLastError = false)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static partial Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_Interface_List_Size(uint* pulLen, global::System.Guid* InterfaceClassGuid, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.PWSTR pDeviceID, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_GET_DEVICE_INTERFACE_LIST_FLAGS ulFlags);

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Child(System.UInt32*, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Child(out uint pdnDevInst, uint dnDevInst, uint ulFlags)
        {
            // Child and sibling calls form the tree walk: CM_Get_Child yields the first child of
            // dnDevInst, and repeated CM_Get_Sibling calls then move across that level until a
            // non-success CONFIGRET ends it.
            fixed (uint* pdnDevInstLocal = &pdnDevInst)
            {
                return CM_Get_Child(pdnDevInstLocal, dnDevInst, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Parent(System.UInt32*, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Parent(out uint pdnDevInst, uint dnDevInst, uint ulFlags)
        {
            fixed (uint* pdnDevInstLocal = &pdnDevInst)
            {
                // Check the CONFIGRET before using pdnDevInst, because a node without a parent
                // reports failure instead of a handle.
                return CM_Get_Parent(pdnDevInstLocal, dnDevInst, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Sibling(System.UInt32*, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Sibling(out uint pdnDevInst, uint dnDevInst, uint ulFlags)
        {
            fixed (uint* pdnDevInstLocal = &pdnDevInst)
            {
                // dnDevInst here is the previous sibling, not the parent, so each step feeds the
                // last result back in.
                return CM_Get_Sibling(pdnDevInstLocal, dnDevInst, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Device_IDW(System.UInt32, Windows.Win32.Foundation.PWSTR, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_IDW(uint dnDevInst, global::System.Span<char> Buffer, uint ulFlags)
        {
            // An empty span pins to a null pointer with length zero; the span length is passed as
            // BufferLen in chars, so it must hold the ID plus its terminating null.
            fixed (char* BufferLocal = &Buffer.GetPinnableReference())
            {
                return CM_Get_Device_IDW(dnDevInst, BufferLocal, (uint)Buffer.Length, ulFlags);
            }
        }

        [global::System.Runtime.InteropServices.LibraryImport("CFGMGR32.dll", SetLastError = false)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static partial Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_IDW(uint dnDevInst, Windows.Win32.Foundation.PWSTR Buffer, uint BufferLen, uint ulFlags);

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Device_ID_Size(System.UInt32*, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_ID_Size(out uint pulLen, uint dnDevInst, uint ulFlags)
        {
            // The count excludes the terminating null, so for a size of 40 the span handed to
            // CM_Get_Device_IDW needs 41 chars.
            fixed (uint* pulLenLocal = &pulLen)
            {
                return CM_Get_Device_ID_Size(pulLenLocal, dnDevInst, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Device_Interface_Property(System.String, Windows.Win32.Foundation.DEVPROPKEY*, Windows.Win32.Devices.Properties.DEVPROPTYPE*, System.Byte*, System.UInt32*, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_Interface_Property(string pszDeviceInterface, in Windows.Win32.Foundation.DEVPROPKEY PropertyKey, out Windows.Win32.Devices.Properties.DEVPROPTYPE PropertyType, [global::System.Runtime.InteropServices.Optional] global::System.Span<byte> PropertyBuffer, ref uint PropertyBufferSize, uint ulFlags)
        {
            // Property reads take two steps: called with an empty span (pinned as null) and a size
            // of zero, the call writes the needed byte count back into PropertyBufferSize; the
            // caller then allocates that many bytes and calls again.
            fixed (uint* PropertyBufferSizeLocal = &PropertyBufferSize)
            fixed (byte* PropertyBufferLocal = &PropertyBuffer.GetPinnableReference())
            fixed (Windows.Win32.Devices.Properties.DEVPROPTYPE* PropertyTypeLocal = &PropertyType)
            fixed (Windows.Win32.Foundation.DEVPROPKEY* PropertyKeyLocal = &PropertyKey)
            fixed (char* pszDeviceInterfaceLocal = pszDeviceInterface)
            {
                // PropertyBufferSize is passed through as given and is not derived from the span,
                // so it must not exceed PropertyBuffer.Length; on return PropertyType says how to
                // read the bytes, such as a string, GUID or integer type.
                return CM_Get_Device_Interface_Property(pszDeviceInterfaceLocal, PropertyKeyLocal, PropertyTypeLocal, PropertyBufferLocal, PropertyBufferSizeLocal, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Device_Interface_Property_Keys(System.String, Windows.Win32.Foundation.DEVPROPKEY*, System.UInt32*, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Device_Interface_Property_Keys(string pszDeviceInterface, [global::System.Runtime.InteropServices.Optional] global::System.Span<Windows.Win32.Foundation.DEVPROPKEY> PropertyKeyArray, ref uint PropertyKeyCount, uint ulFlags)
        {
            // PropertyKeyCount counts DEVPROPKEY elements, not bytes; an empty span with a count
            // of zero reports how many keys exist so the span can be sized.
            fixed (uint* PropertyKeyCountLocal = &PropertyKeyCount)
            fixed (Windows.Win32.Foundation.DEVPROPKEY* PropertyKeyArrayLocal = &PropertyKeyArray.GetPinnableReference())
            fixed (char* pszDeviceInterfaceLocal = pszDeviceInterface)
            {
                return CM_Get_Device_Interface_Property_Keys(pszDeviceInterfaceLocal, PropertyKeyArrayLocal, PropertyKeyCountLocal, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_DevNode_Property(System.UInt32, Windows.Win32.Foundation.DEVPROPKEY*, Windows.Win32.Devices.Properties.DEVPROPTYPE*, System.Byte*, System.UInt32*, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_DevNode_Property(uint dnDevInst, in Windows.Win32.Foundation.DEVPROPKEY PropertyKey, out Windows.Win32.Devices.Properties.DEVPROPTYPE PropertyType, [global::System.Runtime.InteropServices.Optional] global::System.Span<byte> PropertyBuffer, ref uint PropertyBufferSize, uint ulFlags)
        {
            // Uses the same two-step sizing as the interface property read, keyed by a device
            // instance handle instead of an interface path string.
            fixed (uint* PropertyBufferSizeLocal = &PropertyBufferSize)
            fixed (byte* PropertyBufferLocal = &PropertyBuffer.GetPinnableReference())
            fixed (Windows.Win32.Devices.Properties.DEVPROPTYPE* PropertyTypeLocal = &PropertyType)
            fixed (Windows.Win32.Foundation.DEVPROPKEY* PropertyKeyLocal = &PropertyKey)
            {
                return CM_Get_DevNode_Property(dnDevInst, PropertyKeyLocal, PropertyTypeLocal, PropertyBufferLocal, PropertyBufferSizeLocal, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_DevNode_Property_Keys(System.UInt32, Windows.Win32.Foundation.DEVPROPKEY*, System.UInt32*, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows6.0.6000")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_DevNode_Property_Keys(uint dnDevInst, [global::System.Runtime.InteropServices.Optional] global::System.Span<Windows.Win32.Foundation.DEVPROPKEY> PropertyKeyArray, ref uint PropertyKeyCount, uint ulFlags)
        {
            // Keys listed here can be fed back one at a time to CM_Get_DevNode_Property to read
            // every property of a node, with the same count-first sizing.
            fixed (uint* PropertyKeyCountLocal = &PropertyKeyCount)
            fixed (Windows.Win32.Foundation.DEVPROPKEY* PropertyKeyArrayLocal = &PropertyKeyArray.GetPinnableReference())
            {
                return CM_Get_DevNode_Property_Keys(dnDevInst, PropertyKeyArrayLocal, PropertyKeyCountLocal, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_DevNode_Status(Windows.Win32.Devices.DeviceAndDriverInstallation.CM_DEVNODE_STATUS_FLAGS*, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_PROB*, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_DevNode_Status(out Windows.Win32.Devices.DeviceAndDriverInstallation.CM_DEVNODE_STATUS_FLAGS pulStatus, out Windows.Win32.Devices.DeviceAndDriverInstallation.CM_PROB pulProblemNumber, uint dnDevInst, uint ulFlags)
        {
            // Both outs are written only through pinned pointers; pulProblemNumber is meaningful
            // only when the returned status flags mark the node as having a problem.
            fixed (Windows.Win32.Devices.DeviceAndDriverInstallation.CM_PROB* pulProblemNumberLocal = &pulProblemNumber)
            fixed (Windows.Win32.Devices.DeviceAndDriverInstallation.CM_DEVNODE_STATUS_FLAGS* pulStatusLocal = &pulStatus)
            {
                return CM_Get_DevNode_Status(pulStatusLocal, pulProblemNumberLocal, dnDevInst, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Get_Depth(System.UInt32*, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Get_Depth(out uint pulDepth, uint dnDevInst, uint ulFlags)
        {
            // Depth counts levels below the root of the device tree, so the root reports zero and
            // its direct children report one.
            fixed (uint* pulDepthLocal = &pulDepth)
            {
                return CM_Get_Depth(pulDepthLocal, dnDevInst, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Locate_DevNode(System.UInt32*, Windows.Win32.Foundation.PWSTR, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_LOCATE_DEVNODE_FLAGS)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Locate_DevNode(out uint pdnDevInst, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.PWSTR pDeviceID, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_LOCATE_DEVNODE_FLAGS ulFlags)
        {
            // A default PWSTR as pDeviceID locates the root of the device tree, which is the usual
            // starting node for a walk with CM_Get_Child and CM_Get_Sibling.
            fixed (uint* pdnDevInstLocal = &pdnDevInst)
            {
                return CM_Locate_DevNode(pdnDevInstLocal, pDeviceID, ulFlags);
            }
        }

        /// <summary>
        /// pDeviceID is a raw PWSTR at this level, so the caller must supply a null-terminated
        /// string that stays in place until the call returns.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("CFGMGR32.dll", EntryPoint = "CM_Locate_DevNodeW", SetLastError = false)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static partial Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Locate_DevNode(uint* pdnDevInst, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.PWSTR pDeviceID, Windows.Win32.Devices.DeviceAndDriverInstallation.CM_LOCATE_DEVNODE_FLAGS ulFlags);

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Query_And_Remove_SubTree(System.UInt32, Windows.Win32.Devices.DeviceAndDriverInstallation.PNP_VETO_TYPE*, Windows.Win32.Foundation.PWSTR, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Query_And_Remove_SubTree(uint dnAncestor, out Windows.Win32.Devices.DeviceAndDriverInstallation.PNP_VETO_TYPE pVetoType, [global::System.Runtime.InteropServices.Optional] global::System.Span<char> pszVetoName, uint ulFlags)
        {
            // The veto name buffer is char-counted from the span; an empty span passes null and
            // zero, so no veto name comes back, while pVetoType still reports what kind of
            // component refused the removal.
            fixed (char* pszVetoNameLocal = &pszVetoName.GetPinnableReference())
            fixed (Windows.Win32.Devices.DeviceAndDriverInstallation.PNP_VETO_TYPE* pVetoTypeLocal = &pVetoType)
            {
                return CM_Query_And_Remove_SubTree(dnAncestor, pVetoTypeLocal, pszVetoNameLocal, (uint)pszVetoName.Length, ulFlags);
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Query_And_Remove_SubTree(System.UInt32, Windows.Win32.Devices.DeviceAndDriverInstallation.PNP_VETO_TYPE*, Windows.Win32.Foundation.PWSTR, System.UInt32, System.UInt32)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Query_And_Remove_SubTree(uint dnAncestor, [global::System.Runtime.InteropServices.Optional] global::System.Span<char> pszVetoName, uint ulFlags)
        {
            fixed (char* pszVetoNameLocal = &pszVetoName.GetPinnableReference())
            {
                // This overload passes null for the veto type, so the caller learns of a refusal
                // only through the CONFIGRET and, if given room, the veto name.
                return CM_Query_And_Remove_SubTree(dnAncestor, null, pszVetoNameLocal, (uint)pszVetoName.Length, ulFlags);
            }
        }

        /// <summary>
        /// dnAncestor and every node below it are queried and then removed together, so removing a
        /// device also takes its child nodes.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("CFGMGR32.dll", EntryPoint = "CM_Query_And_Remove_SubTreeW", SetLastError = false)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static partial Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Query_And_Remove_SubTree(uint dnAncestor, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Devices.DeviceAndDriverInstallation.PNP_VETO_TYPE* pVetoType, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.PWSTR pszVetoName, uint ulNameLength, uint ulFlags);

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Unregister_Notification(Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION)"]/*' />
        [global::System.Runtime.InteropServices.LibraryImport("CFGMGR32.dll", SetLastError = false)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
        internal static partial Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Unregister_Notification(Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION NotifyContext);

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CM_Register_Notification(Windows.Win32.Devices.DeviceAndDriverInstallation.CM_NOTIFY_FILTER*, System.Void*, delegate* unmanaged[Stdcall]&lt;Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION,System.Void*,Windows.Win32.Devices.DeviceAndDriverInstallation.CM_NOTIFY_ACTION,Windows.Win32.Devices.DeviceAndDriverInstallation.CM_NOTIFY_EVENT_DATA*,System.UInt32,System.UInt32&gt;, Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION*)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows8.0")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET CM_Register_Notification(in Windows.Win32.Devices.DeviceAndDriverInstallation.CM_NOTIFY_FILTER pFilter, [global::System.Runtime.InteropServices.Optional] void* pContext, delegate* unmanaged[Stdcall]<Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION,void*,Windows.Win32.Devices.DeviceAndDriverInstallation.CM_NOTIFY_ACTION,Windows.Win32.Devices.DeviceAndDriverInstallation.CM_NOTIFY_EVENT_DATA*,uint,uint> pCallback, out CM_Unregister_NotificationSafeHandle pNotifyContext)
        {
            // The filter is pinned only for the registration call; pContext is passed back
            // unchanged to each callback, so whatever it points to must outlive the registration.
            fixed (Windows.Win32.Devices.DeviceAndDriverInstallation.CM_NOTIFY_FILTER* pFilterLocal = &pFilter)
            {
                // The SafeHandle is created with zero before registering, so a failure while
                // creating it happens before anything is registered; ownsHandle true makes it the
                // owner of the registration afterwards.
                pNotifyContext = new CM_Unregister_NotificationSafeHandle((nint)0, true);
                Windows.Win32.Devices.DeviceAndDriverInstallation.HCMNOTIFICATION pNotifyContextLocal;
                // pCallback must be an unmanaged Stdcall function pointer, such as the address of
                // an UnmanagedCallersOnly static method, because a managed delegate cannot be
                // passed here; the system calls it on its own threads.
                Windows.Win32.Devices.DeviceAndDriverInstallation.CONFIGRET __result = CM_Register_Notification(pFilterLocal, pContext, pCallback, &pNotifyContextLocal);
                // InitHandle stores the native handle into the existing SafeHandle whatever the
                // CONFIGRET was, so callers must check the result before relying on the
                // registration.
                global::System.Runtime.InteropServices.Marshal.InitHandle(pNotifyContext, (nint)pNotifyContextLocal);
                return __result;
            }
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.CloseHandle(Windows.Win32.Foundation.HANDLE)"]/*' />
        [global::System.Runtime.InteropServices.LibraryImport("KERNEL32.dll", SetLastError = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.0")]
        internal static partial Windows.Win32.Foundation.BOOL CloseHandle(Windows.Win32.Foundation.HANDLE hObject);

        /// <summary>
        /// GlobalFree returns null when the block was freed and returns the original handle when
        /// freeing failed.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("KERNEL32.dll", SetLastError = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.1.2600")]
        internal static partial Windows.Win32.Foundation.HGLOBAL GlobalFree([global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.HGLOBAL hMem);

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.GlobalFree(Windows.Win32.Foundation.HGLOBAL)"]/*' />
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.1.2600")]
        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static GlobalFreeSafeHandle GlobalFree_SafeHandle([global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.HGLOBAL hMem)
        {
            // The SafeHandle is created before the free, so creating it cannot fail after the
            // native call has already run.
            GlobalFreeSafeHandle __result = new GlobalFreeSafeHandle((nint)0, true);
            Windows.Win32.Foundation.HGLOBAL __retVal = GlobalFree(hMem);
            // The returned value is wrapped unchanged; after a successful free it is zero, so the
            // SafeHandle then holds nothing.
            global::System.Runtime.InteropServices.Marshal.InitHandle(__result, (nint)__retVal);
            return __result;
        }

        /// <include file='PInvoke.cs.xml' path='doc/member[@name="PInvoke.SleepEx(System.UInt32, Windows.Win32.Foundation.BOOL)"]/*' />
        [global::System.Runtime.InteropServices.LibraryImport("KERNEL32.dll", SetLastError = false)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.1.2600")]
        internal static partial uint SleepEx(uint dwMilliseconds, Windows.Win32.Foundation.BOOL bAlertable);

        /// <summary>
        /// On failure CreateFile returns INVALID_HANDLE_VALUE rather than a null handle, and
        /// SetLastError true keeps the error code readable through Marshal.GetLastPInvokeError; the
        /// raw HANDLE has no owner and must be closed with CloseHandle.
        /// </summary>
        [global::System.Runtime.InteropServices.LibraryImport("KERNEL32.dll", EntryPoint = "CreateFileW", SetLastError = true)]
        [global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        [global::System.Runtime.Versioning.SupportedOSPlatform("windows5.1.2600")]
        internal static partial Windows.Win32.Foundation.HANDLE CreateFile(Windows.Win32.Foundation.PCWSTR lpFileName, uint dwDesiredAccess, Windows.Win32.Storage.FileSystem.FILE_SHARE_MODE dwShareMode, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Security.SECURITY_ATTRIBUTES* lpSecurityAttributes, Windows.Win32.Storage.FileSystem.FILE_CREATION_DISPOSITION dwCreationDisposition, Windows.Win32.Storage.FileSystem.FILE_FLAGS_AND_ATTRIBUTES dwFlagsAndAttributes, [global::System.Runtime.InteropServices.Optional] Windows.Win32.Foundation.HANDLE hTemplateFile);

        /// <summary>
        /// lpNumberOfBytesRead and lpOverlapped are optional pointers; passing a non-null
        /// OVERLAPPED is only meaningful for a handle opened for overlapped I/O.
        /// </summary>
        [LibraryImport("KERNEL32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [SupportedOSPlatform("windows5.1.2600")]
        internal static partial BOOL ReadFile(Windows.Win32.Foundation.HANDLE hFile, [Optional] byte* lpBuffer, uint nNumberOfBytesToRead, [Optional] uint* lpNumberOfBytesRead, [Optional] NativeOverlapped* lpOverlapped);

        [SupportedOSPlatform("windows5.1.2600")]
        internal static BOOL ReadFile(SafeHandle hFile, [Optional] Span<byte> lpBuffer, out uint lpNumberOfBytesRead, ref NativeOverlapped lpOverlapped)
        {
            // A null SafeHandle is rejected before anything is pinned or referenced.
            var hFileLocal = hFile is null ? throw new ArgumentNullException(nameof(hFile)) : hFile;
            // Records whether DangerousAddRef actually took a reference, so the finally releases
            // only a reference that was taken, even if AddRef throws on an already closed handle.
            bool hFileLocalAddRef = false;
            try
            {
                fixed (NativeOverlapped* lpOverlappedLocal = &lpOverlapped)
                fixed (uint* lpNumberOfBytesReadLocal = &lpNumberOfBytesRead)
                fixed (byte* lpBufferLocal = &lpBuffer.GetPinnableReference())
                {
                    // The added reference stops a concurrent Dispose from closing the underlying
                    // handle while the native read still uses it.
                    hFileLocal.DangerousAddRef(ref hFileLocalAddRef);
                    // nNumberOfBytesToRead comes from the span length, so a 64-byte span asks for
                    // at most 64 bytes; the OVERLAPPED is pinned only until this call returns.
                    return ReadFile((HANDLE)hFileLocal.DangerousGetHandle(), lpBufferLocal, (uint)lpBuffer.Length, lpNumberOfBytesReadLocal, lpOverlappedLocal);
                }
            }
            finally
            {
                if (hFileLocalAddRef)
                {
                    // DangerousRelease balances the AddRef; if the SafeHandle was disposed during
                    // the read, the handle is closed at this point.
                    hFileLocal.DangerousRelease();
                }
            }
        }

        [SupportedOSPlatform("windows5.1.2600")]
        internal static BOOL ReadFile(SafeHandle hFile, [Optional] Span<byte> lpBuffer)
        {
            var hFileLocal = hFile is null ? throw new ArgumentNullException(nameof(hFile)) : hFile;
            bool hFileLocalAddRef = false;
            try
            {
                fixed (byte* lpBufferLocal = &lpBuffer.GetPinnableReference())
                {
                    hFileLocal.DangerousAddRef(ref hFileLocalAddRef);
                    // Passing null for both the byte count and the OVERLAPPED means this overload
                    // reports only success or failure, and the caller cannot learn how many bytes
                    // arrived.
                    return ReadFile((HANDLE)hFileLocal.DangerousGetHandle(), lpBufferLocal, (uint)lpBuffer.Length, null, null);
                }
            }
            finally
            {
                if (hFileLocalAddRef)
                {
                    hFileLocal.DangerousRelease();
                }
            }
        }
    }
}
