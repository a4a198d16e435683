/*
 * Custom SMS login UI handed to the login manager as an option; Open requests a code for PhoneId
 * with the fixed country code 86, then at once submits SMSCode for verification.
 */
using PELTARO;
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// customUI
/// </summary>
public class SMScustomUI : ILoginCustomUI
{
    public event Action Close;
    public event Action<Action<List<string>>> GetCountryCode;
    public event Action<string, string, Action<int>> RequestToken;
    public event Action<string, string, string> Verify;

    public void Open()
    {
        // Both calls read the LoginSampleV2 singleton, so that object has to have run Awake first;
        // Close and GetCountryCode are never raised here.
        RequestToken("86", LoginSampleV2.Instance.PhoneId, delegate (int x)
        {
            Debug.Log("req token:" + x);
        });

        Verify("86", LoginSampleV2.Instance.PhoneId, LoginSampleV2.Instance.SMSCode);
        
    }
}
