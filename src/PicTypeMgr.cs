/*
 * Fetches the company's picture types from the GPSCheck web service on a background thread and
 * adds each to Database.Instance. It raises OnRefreshed with the fetched array, or null on
 * failure. AutoRefresh counts calls and starts a refresh every RefreshInterval calls. Refresh can
 * also start one at once.
 */
using System;
using GPSTracer.WebService;

namespace GPSTracer
{
	/// <summary>
	/// 共享图片类型管理器
	/// </summary>
	internal class PicTypeMgr
	{
		/// <summary>
		/// 实例
		/// </summary>
		public static PicTypeMgr Instance = new PicTypeMgr();

		/// <summary>
		/// This runs on the background thread, with the PicType array, or null after an exception,
		/// as sender.
		/// </summary>
		public EventHandler OnRefreshed;


		/// <summary>
		/// 自动刷新计时器
		/// </summary>
		private int m_iRefreshIndex = 0;
		/// <summary>
		/// This counts AutoRefresh calls, not seconds.
		/// </summary>
		private int m_iRefreshInterval = 30;
		private bool m_bIsAutoRefresh = true;
		/// <summary>
		/// The constructor is private, so Instance is the only object.
		/// </summary>
		private PicTypeMgr()
		{
		}

		/// <summary>
		/// 自动刷新间隔
		/// </summary>
		public int RefreshInterval
		{
			get
			{
				return m_iRefreshInterval;
			}
			set
			{
				m_iRefreshInterval = value;
			}
		}

		/// <summary>
		/// 是否使用自动刷新
		/// </summary>
		public bool IsAutoRefresh
		{
			get
			{
				return m_bIsAutoRefresh;
			}
			set
			{
				m_bIsAutoRefresh = value;
			}
		}

		/// <summary>
		/// 强制刷新图片类型
		/// </summary>
		public void Refresh()
		{
			ThreadTools.BackgroundRun(new System.Threading.ThreadStart(RefreshPicTypeProc));
		}

		private void RefreshPicTypeProc()
		{
			// Locking the singleton makes concurrent refreshes run one after another.
			lock(Instance)
			{
				PicType[] pics = null;
				try
				{
					GPSCheck webService = new GPSCheck();
					pics = webService.GetPicTypes(Database.Instance.RegInfo.CompanyId.ToString(), "");
					if (pics != null && pics.Length > 0)
					{
						foreach(PicType pic in pics)
						{
							Database.Instance.AddType(pic);
						}
					}
				}
				catch(Exception)
				{
					pics = null;
				}

				// The handler is still called when the service returns an empty array.
				if (OnRefreshed != null) OnRefreshed(pics,null);
			}
		}

		/// <summary>
		/// 自动刷新，请定时调用此方法。
		/// </summary>
		public void AutoRefresh()
		{
			// With interval 30, calls 1 to 29 only count up, and call 30 resets to 0 and
			// refreshes. While disabled, the count is frozen.
			if (m_bIsAutoRefresh)
			{
				m_iRefreshIndex++;
				if (m_iRefreshIndex >= m_iRefreshInterval)
				{
					m_iRefreshIndex = 0;
					Refresh();
				}
			}
		}
	}
}
