/*
 * Defines managed result codes for renaming and adding players and for account login, and converts
 * rename results to and from the native Iron enum by plain numeric casts. Add results are folded
 * into rename results, and login results travel in a struct whose factory starts as a failure.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixlelia.Network
{
  /// <summary>
  /// The numbers are written out because both converters cast them as is, so they must stay equal
  /// to the Iron enum's values.
  /// </summary>
  public enum IcoRenamePlayerResult
  {
    Success         = 0,
    InvalidName     = 1,
    DuplicateName   = 2,
    UnknownFailure  = -1
  };

  /// <summary>
  /// Implicit values 0 to 4; ConvertFromAddPlayerResult matches on the names, not the numbers.
  /// </summary>
  public enum IcoAddPlayerResult
  {
    Success,
    InvalidName,
    DuplicateName,
    HasMaximumPlayers,
    NameChangedBySql
  };

  public enum IcoLoginAccountResult
  {
    UnknownFailure = -1
  };

  public class IcoRenamePlayerResults
  {

    static public Iron.ICORenamePlayerResult.Enum ConvertToUnmanaged(IcoRenamePlayerResult managedResult)
    {
      return (Iron.ICORenamePlayerResult.Enum)managedResult;
    }

    static public IcoRenamePlayerResult ConvertFromUnmanaged(Iron.ICORenamePlayerResult.Enum unmanagedResult)
    {
      return (IcoRenamePlayerResult)unmanagedResult;
    }

    /// <summary>
    /// Values outside the listed cases, such as (IcoAddPlayerResult)7, keep the initial
    /// UnknownFailure (-1). Example: NameChangedBySql (4) becomes Success (0), while DuplicateName
    /// (2) stays DuplicateName (2).
    /// </summary>
    static public IcoRenamePlayerResult ConvertFromAddPlayerResult(IcoAddPlayerResult addResult)
    {
      IcoRenamePlayerResult convert = IcoRenamePlayerResult.UnknownFailure;

      switch (addResult)
      {
        case IcoAddPlayerResult.Success:
          convert = IcoRenamePlayerResult.Success;
          break;
        case IcoAddPlayerResult.InvalidName:
          convert = IcoRenamePlayerResult.InvalidName;
          break;
        case IcoAddPlayerResult.DuplicateName:
          convert = IcoRenamePlayerResult.DuplicateName;
          break;
        case IcoAddPlayerResult.HasMaximumPlayers:
          // In this case the player we are trying to rename already exists and 
          // is a member of the network so no event is logically taking place and
          // the Rename can be seen as a success.
          convert = IcoRenamePlayerResult.Success;
          break;
        // A name altered on store still counts as a successful rename.
        case IcoAddPlayerResult.NameChangedBySql:
          convert = IcoRenamePlayerResult.Success;
          break;
      }
      return convert;
    }

  }

  public struct IcoLoginAccountResultInfo
  {
    public IcoLoginAccountResult  Result;
    public int                    BanMonth;
    public int                    BanDate;

    /// <summary>
    /// A default-constructed struct holds Result 0, which names no member, so Create sets
    /// UnknownFailure explicitly and zeroes both ban fields.
    /// </summary>
    static public IcoLoginAccountResultInfo Create()
    {
      IcoLoginAccountResultInfo info = new IcoLoginAccountResultInfo();
      info.Result = IcoLoginAccountResult.UnknownFailure;
      info.BanMonth = 0;
      info.BanDate = 0;
      return info;
    }
  }
}
