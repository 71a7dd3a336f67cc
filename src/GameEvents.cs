/// <summary>
/// Holds the string names used as Messenger event keys, so broadcasters and listeners refer to one
/// shared value. Matching is by the string value, not by the field name, and several of them
/// differ, for example OnShieldFinish holds "ShieldFinish".
/// </summary>
public class GameEvents
{
  public const string RemoveTittleScreen = "RemoveTittleScreen";
  public const string RestartCurrentLevel = "OnRestartCurrentLevel";
  public const string RoundStart = "RoundStart";
  public const string RoundFinish = "RoundFinish";
  public const string SetEnabledInputOfHero = "SetEnabledInputOfHero";
  public const string OnChangeSpeedHero = "OnChangeSpeedHero";
  public const string OnHeroDiedPosition = "OnHeroDiedPosition";
  public const string OnHeroDiedStats = "OnHeroDiedStats";
  /// <summary>
  /// A key separate from OnChangeCountRoads; ColorWorld listens on OnChangeCountRoads with an int
  /// argument.
  /// </summary>
  public const string OnChangeCountRoadsAndOffsetY = "OnChangeCountRoadsAndOffsetY";
  public const string OnChangeCountRoads = "OnChangeCountRoads";
  public const string OnChangeCountCoins = "OnChangeCountCoins";
  public const string OnChangeCountBullets = "OnChangeCountBullets";

  public const string OnShieldFinish = "ShieldFinish";

  public const string ShakeCamera = "ShakeCamera";

  /// <summary>
  /// Declared static instead of const, so it is a mutable field and cannot serve where a
  /// compile-time constant is required; OnChangeDistance is the same.
  /// </summary>
  public static string ViewTittleScreen = "ViewTittleScreen";

  public const string OnHitFire = "OnHitFire";
  public const string OnHitMove = "OnHitMove";

  public const string PressUp = "PressUp";
  public const string PressDown = "PressDown";
  public const string PressFire = "PressFire";

  public const string PressSmartDown = "PressSmartDown";
  public const string PressSmartUp = "PressSmartUp";

  public const string OnMoveFollowTouch = "OnMoveFollowTouch";

  public const string onPlayGameBtn = "onPlayBtn";

  public const string OnChangeControlInMenu = "OnChangeControl";

  public static string OnChangeDistance = "OnChangeDistance";

  public const string ShowScreen = "ShowScreen";
  public const string CloseAllScreen = "CloseAllScreen";

  public const string HeroSelect = "HeroSelect";

  public const string ShowRate = "ShowRate";
}
