/// <summary>
/// PFAgent's answer: its result and a message (an error text, or what the call names instead).
/// </summary>
public delegate void onPFMessageDelegate(PFCode _code, string _message);
