using System;
using System.Net;
using System.Threading;
using UnityEngine;

namespace PELTARO
{
	/// <summary>
	/// Tells where the player is by which of the services' host names the DNS resolves first.
	/// </summary>
	public class DnsLocationDetector
	{
		public enum ResultEnum
		{
			Unknown,
			China,
			Global,
		}

		private const string HOST_CHINA = "ac.login-cn.example";
		private const string HOST_GLOBAL = "ac.login-global.example";

		private int m_result = (int)ResultEnum.Unknown;
		private int m_pending = 2;

		/// <summary>
		/// Unknown while looking up, and when no host resolved.
		/// </summary>
		public ResultEnum Result
		{
			get { return (ResultEnum)Volatile.Read(ref m_result); }
		}

		public bool IsDone
		{
			get { return Result != ResultEnum.Unknown || Volatile.Read(ref m_pending) == 0; }
		}

		public void Start()
		{
			Lookup(HOST_CHINA, ResultEnum.China);
			Lookup(HOST_GLOBAL, ResultEnum.Global);
		}

		private void Lookup(string host, ResultEnum result)
		{
			Dns.GetHostAddressesAsync(host).ContinueWith(task =>
			{
				if (!task.IsFaulted && task.Result.Length > 0)
				{
					Interlocked.CompareExchange(ref m_result, (int)result, (int)ResultEnum.Unknown);
				}
				Interlocked.Decrement(ref m_pending);
			});
		}
	}

	/// <summary>
	/// Runs the DNS location check once and tells DNSResultHandler when it found China or Global.
	/// </summary>
	public class DnsChecker : SingletonMonoBehaviourClass<DnsChecker>
	{
		public DnsLocationDetector.ResultEnum result = DnsLocationDetector.ResultEnum.Unknown;

		public event Action<DnsLocationDetector.ResultEnum> DNSResultHandler;

		private DnsLocationDetector m_detector;

		public void Init()
		{
			if (m_detector != null)
			{
				return;
			}
			m_detector = new DnsLocationDetector();
			m_detector.Start();
		}

		private void Update()
		{
			if (m_detector == null || !m_detector.IsDone || result == m_detector.Result)
			{
				return;
			}
			result = m_detector.Result;
			if (DNSResultHandler != null)
			{
				DNSResultHandler(result);
			}
		}
	}
}
