/*
 * Controls one OpenVPN run: StartConnect begins it, Disconnect ends it, and credential requests,
 * log lines and state changes reach callers as events.
 */
using Utilities;

namespace OpenVpnManagement
{
    public interface IOpenVPNService
    {
        void Disconnect();
        event GenericEventHandler<IOpenVPNService, NeedUserNamePasswordEventArgs> NeedUserNamePassword;
        event GenericEventHandler<IOpenVPNService, NewLogEntryEventArgs> NewLogEntry;
        event GenericEventHandler<IOpenVPNService, StateChangedEventArgs> StateChanged;
        void StartConnect(OpenVpnConfiguration config);
    }
}
