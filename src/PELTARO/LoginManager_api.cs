/*
 * Builds the prefixed device ID and the list of SDK enums that are active in the prefetched
 * Android info.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Debug = UnityEngine.Debug;
using PELTARO;
namespace PELTARO
{
	public partial class LoginManager
	{

		
		#region SDK相关
		/// <summary>
		/// 设置设备ID,为了不和auth冲突，加入前缀用于区分设备类型
		/// </summary>
		/// <param name="deviceid">Deviceid.</param>
		public void SetDeviceID(string deviceid)
		{
			string platType = "editor";//暂定编辑器为editor，其余平台待定。

			platType = "android";
			// Example: device id "abc" becomes "android-abc"; platType ends as "android" on every
			// platform.
			this.DeviceID = string.Format("{0}-{1}", platType, deviceid);

			Debug.Log(">>>>>getdevice:" + this.DeviceID);
		}
		#endregion
	
		#region Details API
		public List<LoginSDKEnum> PreFetchSDKInfoEnum
		{
			get{
				var infos = new List<LoginSDKInfo>(BaseManager<LoginManager, LoginSDKInfo,LoginSDKEnum>.PreFetchSDKInfos(PlatformEnum.Android) );
				List<LoginSDKEnum> enumlist = new List<LoginSDKEnum>();
				infos.ForEach(info=>{
					if(info.IsActive){
										 
						// Each active info's Name must match a LoginSDKEnum member exactly, or
						// Enum.Parse throws.
						enumlist.Add( (LoginSDKEnum)Enum.Parse(typeof(LoginSDKEnum),info.Name));

					}
				});
				return enumlist;
			}
		}

		#endregion
	}
}
