/// <summary>
/// A Parse agent's answer: its result, the Parse SDK's error code (OtherCause when the SDK gave none) and
/// a message.
/// </summary>
public delegate void onPFDelegate(PFCode _code, Parse.ParseException.ErrorCode _parseErrCode, string _error);
