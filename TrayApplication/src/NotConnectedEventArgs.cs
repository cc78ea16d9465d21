using System;

namespace TrayApplication
{
  /// <summary>
  /// Carries the reason why a connection is not connected; null when it was closed normally.
  /// </summary>
  public class NotConnectedEventArgs : EventArgs
  {
    public NotConnectedEventArgs(string errorDescription)
    {
      ErrorDescription = errorDescription;
    }

    public string ErrorDescription { get; private set; }
  }
}
