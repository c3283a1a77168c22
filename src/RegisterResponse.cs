/// <summary>
/// Plain reply shapes: the register result is a boolean, while the login result and email-query
/// status are integers.
/// </summary>
public class RegisterResponse
{
    public bool LoginResult { get; set; }
    public string ServerMessage { get; set; }
}

public struct QueryEmailResult
{
    public int status { get; set; }
}

public class LoginResponse
{
    public int LoginResult { get; set; }
    public string ServerMessage { get; set; }
}
