/// <summary>
/// Declares a callback type that receives a server message as one string.
/// </summary>
public delegate void ServerMessage(string message);
