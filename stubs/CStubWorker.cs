// Shared worker of the DB and FS engine stand-ins (stubs/DBComp, stubs/FSComp): runs one job at a time
// on a thread; Pause/Resume/Cancel/Termination act on it; progress and errors as IMuxComp reports them.
using System;
using System.Threading;

using MuxBase;
using MuxCommon;

namespace Stubs
{
	public abstract class CStubWorker : IMuxComp
	{
		protected ErrorDelegate m_ErrDelegate;
		protected WarningDelegate m_WngDelegate;

		private MuxStatusCode m_Code;
		private Thread m_Thread;
		private ManualResetEvent m_Run = new ManualResetEvent(true);
		private volatile bool m_Cancel;
		private StatusInfo m_Status;
		private ProgressRetCode m_Ret = ProgressRetCode.PROGRESS_CONTINUE;
		// 済んだファイル (GetProgress が一つずつ知らせる)
		private System.Collections.Queue m_Done = new System.Collections.Queue();

		protected CStubWorker(ErrorDelegate ed, WarningDelegate wd, MuxStatusCode code)
		{
			m_ErrDelegate = ed;
			m_WngDelegate = wd;
			m_Code = code;
		}

		public bool Initialize()
		{
			m_Cancel = false;
			m_Run.Set();
			return true;
		}

		public bool Cancel()
		{
			m_Cancel = true;
			m_Run.Set();
			return true;
		}

		public bool Pause()
		{
			m_Run.Reset();
			return true;
		}

		public bool Resume()
		{
			m_Run.Set();
			return true;
		}

		public bool Termination(int millisecondsTimeout)
		{
			return m_Thread == null || m_Thread.Join(millisecondsTimeout);
		}

		public ProgressRetCode GetProgress(out StatusInfo ExecuteStatusInfo)
		{
			lock (this)
			{
				if (m_Ret != ProgressRetCode.PROGRESS_ERROR && m_Done.Count > 0)
				{
					ExecuteStatusInfo = (StatusInfo)m_Done.Dequeue();
					return ProgressRetCode.PROGRESS_CONTINUE;
				}
				ExecuteStatusInfo = m_Status;
				return m_Ret;
			}
		}

		// ジョブをワーカーで始める (例外は M1F_C_MAIN のエラー)
		protected void Start(string name, ThreadStart work)
		{
			Report(name, 0);
			lock (this)
			{
				m_Ret = ProgressRetCode.PROGRESS_CONTINUE;
			}
			m_Thread = new Thread(delegate ()
			{
				try
				{
					work();
				}
				catch (Exception e)
				{
					Fail(MuxStatusCode.M1F_C_MAIN, e.Message);
				}
			});
			m_Thread.IsBackground = true;
			m_Thread.Start();
		}

		// 前のジョブを終えて忘れる
		protected void Reset()
		{
			Termination(Timeout.Infinite);
			m_Thread = null;
			lock (this)
			{
				m_Status = new StatusInfo();
				m_Ret = ProgressRetCode.PROGRESS_CONTINUE;
				m_Done.Clear();
			}
		}

		// 一時停止を待ち、ファイルの開始を知らせる。中止なら false
		protected bool Next(string name)
		{
			m_Run.WaitOne();
			if (m_Cancel)
			{
				return false;
			}
			Report(name, 0);
			return true;
		}

		protected void Report(string name, float perc)
		{
			StatusInfo si = MuxNotice.GetDetailMsg(m_Code, null, perc, name);
			lock (this)
			{
				if (perc == -1)
				{
					m_Done.Enqueue(si);
				}
				else
				{
					m_Status = si;
				}
			}
		}

		protected void Done()
		{
			lock (this)
			{
				m_Status.FileName = "";
				m_Ret = ProgressRetCode.PROGRESS_COMPLETE;
			}
		}

		protected void Fail(MuxStatusCode code, string fileName)
		{
			m_ErrDelegate(MuxNotice.GetDetailMsg(code, null, 0, fileName));
			lock (this)
			{
				m_Ret = ProgressRetCode.PROGRESS_ERROR;
			}
		}
	}
}
