/*
 * Subscribes to Configuration Manager notifications for one device instance ID and turns them into
 * .NET events. The constructor pins the object with a GCHandle and passes that handle to native
 * code as the context. The static unmanaged callback recovers the object from the context and
 * forwards to Callback, which raises the enumerated, started or removed event according to the
 * action. Dispose frees the GCHandle and the registration. GetIsConnected is a separate on-demand
 * check that looks up the node and reads its status.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32;
using Windows.Win32.Devices.DeviceAndDriverInstallation;

namespace DYMO.Printer.Windows.Base.ConfigurationManagerApi;

[SupportedOSPlatform("windows8.0")]
public class CfgMgrDeviceInstanceNotifier : IDisposable
{
    /// <summary>
    /// Owns the registration; disposing this safe handle unregisters the callback.
    /// </summary>
    private readonly CM_Unregister_NotificationSafeHandle _notificationHandle;
    private readonly string _deviceInstance;
    
    /// <summary>
    /// Keeps this object reachable and addressable while native code holds its handle as the
    /// context. It is freed in Dispose, or right away when registration fails.
    /// </summary>
    private GCHandle _selfHandle;

    public string DeviceInstance => _deviceInstance;

    /// <summary>
    /// Registers for enumeration, start and removal of the device instance with the given ID.
    /// </summary>
    public unsafe CfgMgrDeviceInstanceNotifier(string deviceInstance)
    {
        _deviceInstance = deviceInstance;
        _selfHandle = GCHandle.Alloc(this);
        // CM_NOTIFY_FILTER requires cbSize to equal the size of the structure, and the filter type
        // selects which member of the union is read.
        var filter = new CM_NOTIFY_FILTER
        {
            cbSize = (uint)sizeof(CM_NOTIFY_FILTER),
            FilterType = CM_NOTIFY_FILTER_TYPE.CM_NOTIFY_FILTER_TYPE_DEVICEINSTANCE,
        };
        filter.u.DeviceInstance.InstanceId = deviceInstance;

        // Taking &StaticCallback as a function pointer is allowed because that method is marked
        // UnmanagedCallersOnly.
        var configRet = PInvoke.CM_Register_Notification(in filter, (void*)GCHandle.ToIntPtr(_selfHandle), &StaticCallback, out _notificationHandle);
        // The handle is freed before throwing, because nothing can dispose an object whose
        // constructor threw.
        if (configRet != CONFIGRET.CR_SUCCESS)
        {
            _selfHandle.Free();
            throw new InvalidOperationException($"CM_Register_Notification failed: {configRet}");
        }
    }

    public event EventHandler<string>? DeviceInstanceEnumerated;

    public event EventHandler<string>? DeviceInstanceStarted;

    public event EventHandler<string>? DeviceInstanceRemoved;

    /// <summary>
    /// Returns null when the ID does not resolve to a node. Returns true when the node's status
    /// includes DN_STARTED, and false when the node is found but not started or its status cannot
    /// be read.
    /// </summary>
    public bool? GetIsConnected()
    {
        var isConnected = CfgMgr.GetDevInstId(_deviceInstance);
        if (isConnected == 0)
            return null;

        return CfgMgr.GetDeviceNodeStatus(isConnected, out var status, out var probType) && status.HasFlag(CM_DEVNODE_STATUS_FLAGS.DN_STARTED);
    }

    [UnmanagedCallersOnly(CallConvs = [ typeof(CallConvStdcall) ])]
    private static unsafe uint StaticCallback(HCMNOTIFICATION hNotify, void* context, CM_NOTIFY_ACTION action, CM_NOTIFY_EVENT_DATA* eventData, uint eventSize)
    {
        // The context is the GCHandle pointer given at registration; converting it back yields the
        // notifier that registered.
        var handle = GCHandle.FromIntPtr(new IntPtr(context));
        var instance = (CfgMgrDeviceInstanceNotifier)handle.Target!;
        return instance.Callback(hNotify, context, action, eventData, eventSize);
    }

    /// <summary>
    /// Instance actions map one-to-one onto the three events. Each event carries the stored
    /// instance ID, not text read from eventData.
    /// </summary>
    private unsafe uint Callback(HCMNOTIFICATION hNotify, void* context, CM_NOTIFY_ACTION action, CM_NOTIFY_EVENT_DATA* eventData, uint eventDataSize)
    {
        switch (eventData->FilterType)
        {
            case CM_NOTIFY_FILTER_TYPE.CM_NOTIFY_FILTER_TYPE_DEVICEINTERFACE:
                throw new NotImplementedException();
            case CM_NOTIFY_FILTER_TYPE.CM_NOTIFY_FILTER_TYPE_DEVICEHANDLE:
                throw new NotImplementedException();
            case CM_NOTIFY_FILTER_TYPE.CM_NOTIFY_FILTER_TYPE_DEVICEINSTANCE:
                switch (action)
                {
                    case CM_NOTIFY_ACTION.CM_NOTIFY_ACTION_DEVICEINSTANCEENUMERATED:
                        DeviceInstanceEnumerated?.Invoke(this, _deviceInstance);
                        break;
                    case CM_NOTIFY_ACTION.CM_NOTIFY_ACTION_DEVICEINSTANCESTARTED:
                        DeviceInstanceStarted?.Invoke(this, _deviceInstance);
                        break;
                    case CM_NOTIFY_ACTION.CM_NOTIFY_ACTION_DEVICEINSTANCEREMOVED:
                        DeviceInstanceRemoved?.Invoke(this, _deviceInstance);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(action), action, null);
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(eventData));
        }

        return 0; // CR_SUCCESS
    }
    
    public void Dispose()
    {
        // The IsAllocated check keeps a second Dispose from freeing the handle twice.
        if (_selfHandle.IsAllocated)
            _selfHandle.Free();

        _notificationHandle?.Dispose();
        
        GC.SuppressFinalize(this);
    }
}
