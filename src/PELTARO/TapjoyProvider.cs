/*
 * Wall ad provider built as a lazily created singleton whose load, show and currency methods do
 * nothing. Its Handle methods log results and turn currency responses into events: balance replies
 * raise OnWallFinished and spend replies raise OnWallRewardDelivered, with true on success and
 * false on failure. Wall readiness comes from the static isContentReadyForPlacement flag, shared
 * by every instance and ignoring the placement argument.
 */
using PELTARO;
using System;
using UnityEngine;

namespace PELTARO
{
	public class TapjoyProvider : AdProvider, IAdProviderWall
	{
		private static TapjoyProvider mInst = null;

		private bool mInited;

		/// <summary>
		/// Holds the last currency name from a balance reply; it starts empty, so a failure before
		/// any success reports an empty name.
		/// </summary>
		private string virtualCurrency = string.Empty;

		private string placementName;

		public bool isTapjoyConnected;

		public static bool isContentReadyForPlacement;

		public static TapjoyProvider Inst
		{
			get
			{
				if (mInst == null)
				{
					mInst = new TapjoyProvider();
				}
				return mInst;
			}
		}

		public override string ProviderName
		{
			get
			{
				return "Tapjoy";
			}
		}

		public override string SDKInfoName
		{
			get
			{
				return "TapjoyAdSDKInfo";
			}
		}

		public event Action<bool, string, int> OnWallFinished = delegate
		{
		};

		public event Action<bool, M_WallProvider, string> OnWallLoadComplete = delegate
		{
		};

		public event Action<bool> OnWallRewardDelivered = delegate
		{
		};

		public TapjoyProvider()
		{
		}

		public override void Init()
		{
		}

		public bool IsWallReady(string placement)
		{
			return isContentReadyForPlacement;
		}

		/// <summary>
		/// Returns the SDK enum value; no wall is shown.
		/// </summary>
		public AdSDKEnum ShowWall(string p)
		{
			return AdSDKEnum.TapjoyAdSDKInfo;
		}

		public void LoadWall()
		{
		}

		public void GetWallReward()
		{
		}

		public void SpendCurrency(int amount)
		{
		}

		public void RequestForContent()
		{
		}

		public void TapjoyGetCurrencyBalance()
		{
		}

		public void TapjoySpendCurrency(int amount)
		{
		}

		/// <summary>
		/// Only connect success changes state; failure just logs and leaves isTapjoyConnected as it
		/// was.
		/// </summary>
		public void HandleConnectSuccess()
		{
			Debug.Log("Tapjoy Handle Connect Success");
			isTapjoyConnected = true;
		}

		public void HandleConnectFailure()
		{
			Debug.Log("Tapjoy Handle Connect Failure");
		}

		/// <summary>
		/// Award and earned-currency replies only log; they raise no event.
		/// </summary>
		public void HandleAwardCurrencyResponse(string currencyName, int balance)
		{
			M_Logger.Log(string.Concat(new object[]
			{
				"Tapjoy HandleAwardCurrencySucceeded: currencyName: ",
				currencyName,
				", balance: ",
				balance
			}));
		}

		public void HandleAwardCurrencyResponseFailure(string error)
		{
			M_Logger.Log("Tapjoy HandleAwardCurrencyResponseFailure: " + error);
		}

		public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
		{
			M_Logger.Log(string.Concat(new object[]
			{
				"Tapjoy HandleGetCurrencyBalanceResponse: currencyName: ",
				currencyName,
				", balance: ",
				balance
			}));
			// The name is cached before the event fires, so a later failure can report it.
			virtualCurrency = currencyName;
			this.OnWallFinished(true, currencyName, balance);
		}

		public void HandleGetCurrencyBalanceResponseFailure(string error)
		{
			M_Logger.Log("Tapjoy HandleGetCurrencyBalanceResponseFailure: " + error);
			// Failure reports a balance of zero together with the cached currency name.
			this.OnWallFinished(false, virtualCurrency, 0);
		}

		public void HandleSpendCurrencyResponse(string currencyName, int balance)
		{
			M_Logger.Log(string.Concat(new object[]
			{
				"Tapjoy HandleSpendCurrencyResponse: currencyName: ",
				currencyName,
				", balance: ",
				balance
			}));
			this.OnWallRewardDelivered(true);
		}

		public void HandleSpendCurrencyResponseFailure(string error)
		{
			M_Logger.Log("Tapjoy HandleSpendCurrencyResponseFailure: " + error);
			this.OnWallRewardDelivered(false);
		}

		public void HandleEarnedCurrency(string currencyName, int amount)
		{
			M_Logger.Log(string.Concat(new object[]
			{
				"Tapjoy HandleEarnedCurrency: currencyName: ",
				currencyName,
				", amount: ",
				amount
			}));
		}

		/// <summary>
		/// Video lifecycle callbacks only log.
		/// </summary>
		public void HandleVideoStart()
		{
			M_Logger.Log("Tapjoy HandleVideoStarted");
		}

		public void HandleVideoError(string status)
		{
			M_Logger.Log("Tapjoy HandleVideoError, status: " + status);
		}

		public void HandleVideoComplete()
		{
			M_Logger.Log("Tapjoy HandleVideoComplete");
		}
	}
}
