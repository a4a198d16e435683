/// <summary>
/// Key of _accountDBTable_.AuthData: the kind of provider an account signs in with.
/// </summary>
public enum AuthProviderTypes
{
}
