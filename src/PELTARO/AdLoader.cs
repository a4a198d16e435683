/*
 * Tracks the load state of one ad provider and drives its loading from a per-frame Update.
 * Undefined starts a load, InProgress fails after a timeout, and Failed retries after an interval.
 * Provider results come back through OnLoadComplete, which sets Loaded or Failed and forwards to
 * onLoadCompleteHandler only while Enable is true. FinishShow returns the state to Undefined, so
 * the next Update loads again. GetProvider builds a provider by reflection from the enum name.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace PELTARO
{
	public class AdLoader<TENUM, T> where TENUM : struct, IComparable where T : class, AdProviderBase
	{
		public event Action<bool, TENUM> onLoadCompleteHandler = delegate
		{
		};

		public AdLoader(TENUM type, T provider)
		{
			this.ProviderEnum = type;
			this.AdProvider = provider;
		}

		public TENUM ProviderEnum { get; private set; }

		public T AdProvider { get; private set; }

		public M_AdLoadState State
		{
			get
			{
				return this.mState;
			}
			private set
			{
				this.mState = value;
			}
		}

		/// <summary>
		/// Resets the state to Undefined, so the first Update after this starts a load.
		/// </summary>
		public void Init()
		{
			this.State = M_AdLoadState.Undefined;
			this.AdProvider.Init();
			this.mCompleteTime = Time.time;
		}

		public void Load()
		{
			if (!this.Enable)
			{
				return;
			}
			if (this.State == M_AdLoadState.Loaded)
			{
				return;
			}
			// The enum's runtime type picks the provider interface to cast to; a TENUM outside
			// these three leaves the state unchanged.
			if (this.ProviderEnum is M_InterstitialProvider)
			{
				this.mStartLoadTime = Time.time;
				this.State = M_AdLoadState.InProgress;
				((AdProviderInterstitial)this.AdProvider).LoadInterstitial(null);
				return;
			}
			if (this.ProviderEnum is M_VideoProvider)
			{
				this.mStartLoadTime = Time.time;
				this.State = M_AdLoadState.InProgress;
				((AdProviderVideo)this.AdProvider).LoadVideo(null);
				return;
			}
			if (this.ProviderEnum is M_WallProvider)
			{
				this.mStartLoadTime = Time.time;
				this.State = M_AdLoadState.InProgress;
				((AdProviderWall)this.AdProvider).LoadWall();
				return;
			}
		}

		public bool IsReady()
		{
			return this.Enable && this.State == M_AdLoadState.Loaded;
		}

		public void Update()
		{
			if (!this.Enable)
			{
				return;
			}
			if (this.State == M_AdLoadState.Loaded)
			{
				return;
			}
			if (this.State == M_AdLoadState.InProgress)
			{
				// Times are Time.time seconds: a load started at 100 is marked Failed after 160,
				// and its retry runs once Time.time passes 170.
				if (Time.time - this.mStartLoadTime > LOAD_TIMEOUT)
				{
					this.mCompleteTime = Time.time;
					this.State = M_AdLoadState.Failed;
					this.mLoadFailedCount++;
				}
				return;
			}
			if (this.State == M_AdLoadState.Failed)
			{
				// After the sixth failure in a row the counter is cleared and this frame's retry
				// is skipped; later frames retry on the usual interval.
				if (this.mLoadFailedCount > LOAD_MAXCOUNT)
				{
					this.mLoadFailedCount = 0;
					return;
				}
				if (Time.time - this.mCompleteTime > LOAD_RETRY_INTERVAL)
				{
					this.Load();
				}
				return;
			}
			else if (this.State == M_AdLoadState.Undefined)
			{
				this.Load();
			}
		}

		public void FinishShow()
		{
			this.State = M_AdLoadState.Undefined;
		}

		internal void OnLoadComplete(bool succeed, TENUM pe, string extra)
		{
			// Results carrying another enum value are ignored.
			if (!this.ProviderEnum.Equals(pe))
			{
				return;
			}
			if (succeed)
			{
				this.State = M_AdLoadState.Loaded;
				this.mLoadFailedCount = 0;
			}
			else
			{
				this.State = M_AdLoadState.Failed;
				this.mLoadFailedCount++;
			}
			this.mCompleteTime = Time.time;
			// The state changes even while disabled; only the handler call is skipped.
			if (!this.Enable)
			{
				return;
			}
			this.onLoadCompleteHandler(succeed, pe);
		}

		public static T GetProvider(TENUM ptype)
		{
			// A found instance has Init called on it before it is returned.
			Assembly assembly = Assembly.GetAssembly(typeof(T));
			T provider = null;
			// Resolves "PELTARO.<mapped name>Provider" in T's assembly; the result is null if the
			// type is missing or is not a T.
			Type type = assembly.GetType("PELTARO." + AdSDKInfo.MapEnum(ptype.ToString()) + "Provider");
			if (type != null)
			{
				provider = (Activator.CreateInstance(type) as T);
			}
			else
			{
				provider = null;
			}
			if (provider != null)
			{
				provider.Init();
				return provider;
			}
			return provider;
		}

		private const int LOAD_TIMEOUT = 60;

		private const int LOAD_RETRY_INTERVAL = 10;

		private const int LOAD_MAXCOUNT = 5;

		private M_AdLoadState mState;

		private float mCompleteTime;

		private float mStartLoadTime;

		private int mLoadFailedCount;

		public bool Enable = true;
	}
}
