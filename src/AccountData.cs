/*
 * Serializable account records: an account holds identity strings, creation and last-login times
 * in UTC, and two maps of per-provider auth data, one keyed by AuthProviderTypes and one by
 * string. AuthProviderData carries a provider-assigned id, a token with its expiry and extra
 * string pairs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class _accountDBTable_  {
    /// <summary>
    /// Strings start empty and both dictionaries start empty rather than null, so a fresh record
    /// can be indexed or iterated at once; TimeZone has no initializer and stays null.
    /// </summary>
    public _accountDBTable_() {
        AccountId = string.Empty;
        Name = string.Empty;
        Email = string.Empty;
        Password = string.Empty;
        CreateTime = DateTime.UtcNow;
        LastLogin = DateTime.UtcNow;
        AuthData = new Dictionary<AuthProviderTypes, AuthProviderData>();
        ProviderData = new Dictionary<string, AuthProviderData>();
    }

    public string AccountId { get; set; } //CIS账号 ，KEY，查询字段
    public string Name { get; set; }
    public string Password { get; set; }
    public string Email { get; set; }
    public DateTime CreateTime { get; set; } //账号创建时间
    public DateTime LastLogin { get; set; }    //上次登陆时间
    public string TimeZone { get; set; } //上次登陆的时区,
    public Dictionary<AuthProviderTypes, AuthProviderData> AuthData { get; set; }
    public Dictionary<string, AuthProviderData> ProviderData { get; set; }
}

[Serializable]
public class AuthProviderData {
    public string Id { get; set; }  //CIS为不同AuthProvider分配的唯一ID，由LoginManager管理
    public string Token { get; set; } // 账号对应的token信息，下次自动登陆用
    public DateTime ExpireAt { get; set; } //Token过期时间
    /// <summary>
    /// Extra has no initializer, so it is null until something assigns it.
    /// </summary>
    public Dictionary<string, string> Extra { get; set; }
}

/// <summary>
/// 兼容以前已经拼错字的情况
/// </summary>
[Serializable]
public class AuthPrividerData : AuthProviderData {
}
