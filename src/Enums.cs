/// <summary>
/// Declares the shared enumerations: platform result codes, service options, game states and input
/// values, each member with an explicit integer value so casts to and from int stay fixed. Several
/// sets start at 1 or use negative numbers, so for them the default value 0 names no member. In
/// AN_Bool, Yes is 0, so an unset field reads Yes.
/// </summary>
public enum AN_Bool
{
    Yes = 0,
    No = 1,
}

public enum AN_CameraCaptureType
{
    Thumbnail = 0,
    FullSizePhoto = 1,
}

public enum AN_InAppType
{
    Consumable = 0,
    NonConsumable = 1,
    Subscription = 2,
}

public enum AN_LicenseRequestResult
{
    RESULT_LICENSED = 0,
    RESULT_RETRY = 1,
    RESULT_NOT_LICENSED = 2,
    ERROR_CHECK_IN_PROGRESS = 3,
    ERROR_INVALID_PACKAGE_NAME = 4,
    ERROR_INVALID_PUBLIC_KEY = 5,
    ERROR_MISSING_PERMISSION = 6,
    ERROR_NON_MATCHING_UID = 7,
    ERROR_NOT_MARKET_MANAGED = 8,
    ERROR_UNKNOWN = 9,
}

public enum AN_PermissionState
{
    PERMISSION_GRANTED = 0,
    /// <summary>
    /// Denied is negative, so only the ints 0 and -1 map to a named member here; any other result
    /// casts to an unnamed value.
    /// </summary>
    PERMISSION_DENIED = -1,
}

public enum AN_PlusBtnAnnotation
{
    ANNOTATION_NONE = 0,
    ANNOTATION_BUBBLE = 1,
    ANNOTATION_INLINE = 2,
}

public enum AN_PlusBtnSize
{
    SIZE_SMALL = 0,
    SIZE_MEDIUM = 1,
    SIZE_TALL = 2,
    SIZE_STANDARD = 3,
}

public enum AN_PushNotificationService
{
    Google = 0,
    OneSignal = 1,
    Parse = 2,
}

public enum AN_SoomlaEventType
{
    /// <summary>
    /// Numbering starts at 1, so default(AN_SoomlaEventType) is 0 and matches no member; the same
    /// holds for AN_SoomlaSocialProvider, FB_Gender, GADBannerSize and GPGameRequestType.
    /// </summary>
    SOOMLA_EVENT_STARTED = 1,
    SOOMLA_EVENT_FINISHED = 2,
    SOOMLA_EVENT_CNACELED = 3,
    SOOMLA_EVENT_FAILED = 4,
}

public enum AN_SoomlaSocialProvider
{
    FACEBOOK = 1,
    TWITTER = 2,
    GOOGLE = 3,
    INSTAGRAM = 4,
}

public enum ActiveCondition
{
    DistanceToPlayer = 0,
    AnotherActive = 1,
    NoCondition = 2,
}

public enum AdroidActivityResultCodes
{
    /// <summary>
    /// RESULT_OK is -1 and RESULT_CANCELED is 0, so an unset value of this type reads as canceled.
    /// </summary>
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
}

public enum AndroidCameraImageFormat
{
    JPG = 0,
    PNG = 1,
}

public enum AndroidDialogResult
{
    YES = 0,
    NO = 1,
    RATED = 2,
    REMIND = 3,
    DECLINED = 4,
    CLOSED = 5,
}

public enum AndroidMonth
{
    /// <summary>
    /// Months are zero-based: calendar month 3 is MARCH, whose value is 2, so a calendar number
    /// must have one subtracted before the cast.
    /// </summary>
    JANUARY = 0,
    FEBRUARY = 1,
    MARCH = 2,
    APRIL = 3,
    MAY = 4,
    JUNE = 5,
    JULY = 6,
    AUGUST = 7,
    SEPTEMBER = 8,
    OCTOBER = 9,
    NOVEMBER = 10,
    DECEMBER = 11,
}

public enum Buttons
{
    Right = 0,
    Left = 1,
    Up = 2,
    Down = 3,
    A = 4,
    B = 5,
}

public enum CharacterState
{
    ALIVE = 0,
    DEAD = 1,
    REPSAWN = 2,
}

public enum Condition
{
    GreaterThan = 0,
    LessThan = 1,
}

public enum Directions
{
    /// <summary>
    /// The values are +1 and -1, so casting to int gives a sign usable as a multiplier; for example
    /// (int)Directions.Left * 5 is -5.
    /// </summary>
    Right = 1,
    Left = -1,
}

public enum DoorState
{
    /// <summary>
    /// Open is 1 and Close is -1; default(DoorState) is 0, which is neither.
    /// </summary>
    Open = 1,
    Close = -1,
}

public enum EnemyAnimState
{
    IDLE = 0,
    MOVE = 1,
    FIRE = 2,
}

public enum EnemyState
{
    INACTIVE = 0,
    ACTIVE = 1,
    DEAD = 2,
}

public enum FB_AppRequestState
{
    Pending = 0,
    Deleted = 1,
}

public enum FB_Gender
{
    Male = 1,
    Female = 2,
}

public enum FB_HttpMethod
{
    GET = 0,
    POST = 1,
    DELETE = 2,
}

public enum FB_PermissionStatus
{
    Granted = 0,
    Declined = 1,
}

public enum FB_ProfileImageSize
{
    large = 0,
    normal = 1,
    small = 2,
    square = 3,
}

public enum FB_RequestActionType
{
    Send = 0,
    AskFor = 1,
    Turn = 2,
    Undefined = 3,
}

public enum GADBannerSize
{
    BANNER = 1,
    SMART_BANNER = 2,
    FULL_BANNER = 3,
    LEADERBOARD = 4,
    MEDIUM_RECTANGLE = 5,
}

public enum GADInAppResolution
{
    RESOLUTION_SUCCESS = 0,
    RESOLUTION_FAILURE = 1,
    RESOLUTION_INVALID_PRODUCT = 2,
    RESOLUTION_CANCELLED = 3,
}

public enum GK_CollectionType
{
    /// <summary>
    /// GLOBAL and FRIENDS are 1 and 0 here but 0 and 1 in GPCollectionType, so converting between
    /// the two types through int swaps their meaning.
    /// </summary>
    GLOBAL = 1,
    FRIENDS = 0,
}

public enum GK_InviteRecipientResponse
{
    Accepted = 0,
    Declined = 1,
    Failed = 2,
    Incompatible = 3,
    UnableToConnect = 4,
    NoAnswer = 5,
}

public enum GK_MatchSendDataMode
{
    RELIABLE = 0,
    UNRELIABLE = 1,
}

public enum GK_MatchType
{
    TurnBased = 0,
    RealTime = 1,
}

public enum GK_PhotoSize
{
    GKPhotoSizeSmall = 0,
    GKPhotoSizeNormal = 1,
}

public enum GK_PlayerConnectionState
{
    Unknown = 0,
    Connected = 1,
    Disconnected = 2,
}

public enum GK_TimeSpan
{
    /// <summary>
    /// The values match GPBoardTimeSpan member for member (TODAY 0, WEEK 1, ALL_TIME 2), so an int
    /// cast between the two keeps the meaning.
    /// </summary>
    ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0,
}

public enum GK_TurnBasedMatchOutcome
{
    None = 0,
    Quit = 1,
    Won = 2,
    Lost = 3,
    Tied = 4,
    TimeExpired = 5,
    First = 6,
    Second = 7,
    Third = 8,
    Fourth = 9,
}

public enum GK_TurnBasedMatchStatus
{
    Unknown = 0,
    Open = 1,
    Ended = 2,
    Matching = 3,
}

public enum GK_TurnBasedParticipantStatus
{
    Unknown = 0,
    Invited = 1,
    Declined = 2,
    Matching = 3,
    Active = 4,
    Done = 5,
}

public enum GPAchievementState
{
    STATE_UNLOCKED = 0,
    STATE_REVEALED = 1,
    STATE_HIDDEN = 2,
}

public enum GPAchievementType
{
    TYPE_STANDARD = 0,
    TYPE_INCREMENTAL = 1,
}

public enum GPBoardTimeSpan
{
    ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0,
}

public enum GPCollectionType
{
    GLOBAL = 0,
    FRIENDS = 1,
}

public enum GPConnectionState
{
    STATE_UNCONFIGURED = 0,
    STATE_DISCONNECTED = 1,
    STATE_CONNECTING = 2,
    STATE_CONNECTED = 3,
}

public enum GPGameRequestType
{
    TYPE_GIFT = 1,
    TYPE_WISH = 2,
}

public enum GPLogLevel
{
    VERBOSE = 0,
    INFO = 1,
    WARNING = 2,
    ERROR = 3,
}

public enum GP_AppStateStatusCodes
{
    STATUS_OK = 0,
    STATUS_INTERNAL_ERROR = 1,
    STATUS_CLIENT_RECONNECT_REQUIRED = 2,
    STATUS_NETWORK_ERROR_STALE_DATA = 3,
    STATUS_NETWORK_ERROR_NO_DATA = 4,
    STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
    STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
    STATUS_DEVELOPER_ERROR = 7,
    /// <summary>
    /// Codes 8 to 13 and 16 to 1999 have no member; casting such an int yields an unnamed value
    /// whose ToString is just the number.
    /// </summary>
    STATUS_INTERRUPTED = 14,
    STATUS_TIMEOUT = 15,
    STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
    STATUS_WRITE_SIZE_EXCEEDED = 2001,
    STATUS_STATE_KEY_NOT_FOUND = 2002,
    STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003,
}

public enum GP_GamesActivityResultCodes
{
    /// <summary>
    /// The first three values equal those of AdroidActivityResultCodes, so those codes compare
    /// equal across both types by int value.
    /// </summary>
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
    RESULT_RECONNECT_REQUIRED = 10001,
    RESULT_SIGN_IN_FAILED = 10002,
    RESULT_LICENSE_FAILED = 10003,
    RESULT_APP_MISCONFIGURED = 10004,
    RESULT_LEFT_ROOM = 10005,
    RESULT_NETWORK_FAILURE = 10006,
    RESULT_SEND_REQUEST_FAILED = 10007,
    RESULT_INVALID_ROOM = 10008,
}

/// <summary>
/// PAUSING is 0, so a level that has not started yet counts as paused; the first INITIALIZATION
/// is then a change and is announced.
/// </summary>
public enum LevelState
{
    PAUSING = 0,
    INITIALIZATION = 1,
    PLAYING = 2,
    ST_HALF_REPLAYING = 3,
    ND_HALF_REPLAYING = 4,
    COMPLETED = 5,
}

/// <summary>
/// The value is sent to the Animator parameter "AnimState"; the order is the one in which
/// CharacterManager picks the states.
/// </summary>
public enum PlayerAnimState
{
    IDLE = 0,
    RUN = 1,
    JUMP = 2,
    DOUBLE_JUMP = 3,
    SLIDE = 4,
    FALL = 5,
    DUCK = 6,
    JUMP_ATTACK = 7,
    IDLE_ATTACK = 8,
    RUN_ATTACK = 9,
    DUCK_ATTACK = 10,
    DOUBLE_JUMP_ATTACK = 11,
    SLIDE_ATTACK = 12,
}

public enum HomeUIState
{
    NONE = 0,
    CAMPAIGN = 1,
    CREDIT = 2,
    LEADERBOARD = 3,
    SETTING = 4,
    STATISTICS = 5,
}

public enum MoveAxis
{
    HORIZONTAL = 0,
    VERTICAL = 1,
}

public enum TriggerDirection
{
    HORIZONTAL = 0,
    VERTICAL = 1,
}

/// <summary>
/// Only the type of ShopItemEntity.type; no code reads a value.
/// </summary>
public enum ShopItemType
{
}

/// <summary>
/// Only the type of ProjectileEntity.type; no code reads a value.
/// </summary>
public enum WeaponType
{
}
