/*
 * Forwards per-SDK requests to the LoginSDKInfo found by enum: age-block checks, option setting
 * and extra data. It also lists every LoginSDKEnum value. An SDK that GetSDKInfo cannot find is
 * ignored, except that age-block callers get NotImpl and extra-data callers get null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTARO;
using Newtonsoft.Json;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace PELTARO {
	public partial class LoginManager{

	    public void checkAgeBlockInfo(LoginSDKEnum sdk, Action<LoginAgeBlockResult> callback)
	    {
	        var sdkinfo = GetSDKInfo(sdk);
	        if (sdkinfo != null)
	        {
	            sdkinfo.CheckAgeBlock(callback);
	        }
	        else if (callback != null)
	        {
	            callback(LoginAgeBlockResult.NotImpl);
	        }
	    }

	    public void SDKsetOption(LoginSDKEnum sdk,Hashtable data)
	    {
	        var sdkinfo = GetSDKInfo(sdk);
            if (sdkinfo != null)
            {
                sdkinfo.SetOption(data);
            }

        }

	    public Hashtable SDKgetExtraData(LoginSDKEnum sdk,Hashtable data = null)
	    {
	        var sdkinfo = GetSDKInfo(sdk);
            if (sdkinfo != null)
            {
                return sdkinfo.GetExtraData();
            }

	        return null;
	    }

	    public void SDKcustomAPI(LoginSDKEnum sdk, string method, params object[] arg)
	    {
        }

	    /// <summary>
	    /// 拿到所有的 LoginSDKEnum 用于渠道独立打包
	    /// </summary>
	    /// <returns>The all S di Kenum.</returns>
	    public List<LoginSDKEnum> AllSDKEnum
	    {
	        get{
	           // Enum.GetValues returns every member sorted by underlying value, so the list
	           // follows that order.
	           var enums = Enum.GetValues(typeof(LoginSDKEnum));
	            var ret = new List<LoginSDKEnum>();
	            foreach (object _enum in enums)
	            {
	                ret.Add((LoginSDKEnum)_enum);
	            }
	            return ret;
            }
	    }



	}
}
