/// <summary>
/// A cloud function's answer through ParseAgent: as onPFDelegate, with the function's result (default
/// when it failed).
/// </summary>
public delegate void onPFCloudDelegate<T>(PFCode _code, Parse.ParseException.ErrorCode _parseErrCode, string _error, T _data);
