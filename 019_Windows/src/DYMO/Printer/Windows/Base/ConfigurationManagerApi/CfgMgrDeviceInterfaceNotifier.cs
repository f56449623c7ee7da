/*
 * Subscribes to Configuration Manager notifications for every device interface of one interface
 * class. It raises the connected event on arrival and the disconnected event on removal, each with
 * the interface's symbolic link. The object pins itself with a GCHandle passed as the native
 * context, and the static callback resolves that handle and forwards to the instance. Dispose
 * frees the GCHandle and the registration.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32;
using Windows.Win32.Devices.DeviceAndDriverInstallation;

namespace DYMO.Printer.Windows.Base.ConfigurationManagerApi;

[SupportedOSPlatform("windows8.0")]
public class CfgMgrDeviceInterfaceNotifier : IDisposable
{
    private readonly CM_Unregister_NotificationSafeHandle _notificationHandle;
    
    private GCHandle _selfHandle;

    /// <summary>
    /// Registers for arrival and removal of device interfaces of the given interface class.
    /// </summary>
    public unsafe CfgMgrDeviceInterfaceNotifier(Guid interfaceClassGuid)
    {
        _selfHandle = GCHandle.Alloc(this);
        var filter = new CM_NOTIFY_FILTER
        {
            cbSize = (uint)sizeof(CM_NOTIFY_FILTER),
            FilterType = CM_NOTIFY_FILTER_TYPE.CM_NOTIFY_FILTER_TYPE_DEVICEINTERFACE,
        };
        // Selecting by class GUID, rather than by a single interface, reports every interface of
        // that class.
        filter.u.DeviceInterface.ClassGuid = interfaceClassGuid;

        var configRet = PInvoke.CM_Register_Notification(in filter, (void*)GCHandle.ToIntPtr(_selfHandle), &StaticCallback, out _notificationHandle);
        if (configRet != CONFIGRET.CR_SUCCESS)
        {
            _selfHandle.Free();
            throw new InvalidOperationException($"CM_Register_Notification failed: {configRet}");
        }
    }

    [UnmanagedCallersOnly(CallConvs = [ typeof(CallConvStdcall) ])]
    private static unsafe uint StaticCallback(HCMNOTIFICATION hNotify, void* context, CM_NOTIFY_ACTION action, CM_NOTIFY_EVENT_DATA* eventData, uint eventSize)
    {
        var handle = GCHandle.FromIntPtr(new IntPtr(context));
        var instance = (CfgMgrDeviceInterfaceNotifier)handle.Target!;
        return instance.Callback(hNotify, context, action, eventData, eventSize);
    }

    private unsafe uint Callback(HCMNOTIFICATION hNotify, void* context, CM_NOTIFY_ACTION action, CM_NOTIFY_EVENT_DATA* eventData, uint eventDataSize)
    {
        switch (eventData->FilterType)
        {
            case CM_NOTIFY_FILTER_TYPE.CM_NOTIFY_FILTER_TYPE_DEVICEINTERFACE:
                // eventDataSize covers the filter type and reserved fields (4 bytes each), the
                // 16-byte class GUID and the link with its null. Removing all of those, including
                // the null's 2 bytes, and halving gives the link's char count. For example, a size
                // of 100 gives (100 - 16 - 4 - 4 - 2) / 2 = 37 chars.
                var length = (int)(eventDataSize - sizeof(Guid) - sizeof(int) - sizeof(int) - sizeof(char)) / 2;
                // The link is a variable-length trailing array. AsSpan(length) views the computed
                // number of chars, and ToString copies them into a managed string.
                var symLink = eventData->u.DeviceInterface.SymbolicLink.AsSpan(length).ToString();
                // Other interface actions fall through without raising any event.
                switch (action)
                {
                    case CM_NOTIFY_ACTION.CM_NOTIFY_ACTION_DEVICEINTERFACEARRIVAL:
                        DeviceInterfaceConnected?.Invoke(this, symLink);
                        break;
                    case CM_NOTIFY_ACTION.CM_NOTIFY_ACTION_DEVICEINTERFACEREMOVAL:
                        DeviceInterfaceDisconnected?.Invoke(this, symLink);
                        break;
                }
                break;
            case CM_NOTIFY_FILTER_TYPE.CM_NOTIFY_FILTER_TYPE_DEVICEHANDLE:
                throw new NotImplementedException();
            case CM_NOTIFY_FILTER_TYPE.CM_NOTIFY_FILTER_TYPE_DEVICEINSTANCE:
                throw new NotImplementedException();
            case CM_NOTIFY_FILTER_TYPE.CM_NOTIFY_FILTER_TYPE_MAX:
            default:
                throw new ArgumentOutOfRangeException(nameof(eventData));
        }

        return 0; // CR_SUCCESS
    }

    public event EventHandler<string>? DeviceInterfaceConnected;

    public event EventHandler<string>? DeviceInterfaceDisconnected;
    
    public void Dispose()
    {
        // The IsAllocated check keeps a second Dispose from freeing the handle twice.
        if (_selfHandle.IsAllocated)
            _selfHandle.Free();

        _notificationHandle?.Dispose();
        
        GC.SuppressFinalize(this);
    }
}
