namespace TrayApplication
{
  #region Enumerations

  /// <summary>
  /// Information about the scope of the enumeration.
  /// </summary>
  public enum ResourceScope
  {
    /// <summary>
    /// Enumerate currently connected resources.
    /// </summary>
    Connected = 1,
    /// <summary>
    /// Enumerate all resources available on the network.
    /// </summary>
    GlobalNetwork,
    /// <summary>
    /// Enumerate all remembered resources.
    /// </summary>
    Remembered,
    /// <summary>
    /// Enumerate recently used resources.
    /// </summary>
    Recent,
    /// <summary>
    /// Enumerate resources in the network neighborhood of the current server.
    /// </summary>
    Context
  }

  /// <summary>
  /// Type of network resource like local drive or a harddisk.
  /// </summary>
  public enum ResourceType
  {
    /// <summary>
    /// All resources.
    /// </summary>
    Any = 0,
    /// <summary>
    /// A Drive.
    /// </summary>
    Disk = 1,
    /// <summary>
    /// A Printer.
    /// </summary>
    Print = 2,
    /// <summary>
    /// Reserved.
    /// </summary>
    Reserved = 8
  }

  /// <summary>
  /// Type of display-resource.
  /// </summary>
  public enum ResourceDisplaytype
  {
    /// <summary>
    /// Generic.
    /// </summary>
    Generic,
    /// <summary>
    /// Domain.
    /// </summary>
    Domain,
    /// <summary>
    /// Server.
    /// </summary>
    Server,
    /// <summary>
    /// Share.
    /// </summary>
    Share,
    /// <summary>
    /// File.
    /// </summary>
    File,
    /// <summary>
    /// Group.
    /// </summary>
    Group,
    /// <summary>
    /// Network.
    /// </summary>
    Network,
    /// <summary>
    /// Root.
    /// </summary>
    Root,
    /// <summary>
    /// Shareadmin.
    /// </summary>
    Shareadmin,
    /// <summary>
    /// Directory.
    /// </summary>
    Directory,
    /// <summary>
    /// Tree.
    /// </summary>
    Tree,
    /// <summary>
    /// Ndscontainer.
    /// </summary>
    Ndscontainer
  }
  #endregion

  #region Structures

  /// <summary>
  /// The NETRESOURCE record of a network resource, as WNetAddConnection2 takes it.
  /// </summary>
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
  public class NetResource
  {
    public ResourceScope Scope;
    public ResourceType ResourceType;
    public ResourceDisplaytype DisplayType;
    public int Usage;
    public string LocalName;
    public string RemoteName;
    public string Comment;
    public string Provider;
  }
  #endregion
}
