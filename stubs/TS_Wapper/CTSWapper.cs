// Stand-in for the native TS multiplexer core: a local TS component.
// Create() writes each .m2ts of the group (M2TS, then AttachM2ts / ConnectM2ts, in order)
// as the bytes of the ES files given to it by AddEs, on a worker thread.
using System;
using System.Collections;
using System.IO;
using System.Threading;

using MuxBase;
using MuxCommon;

namespace TS_Wapper
{
	/// <summary>ローカルの TS コンポーネント</summary>
	public class CTSWapper : MarshalByRefObject, ITSComp
	{
		protected ErrorDelegate m_ErrDelegate;
		protected WarningDelegate m_WngDelegate;

		/// <summary>作る M2TS 一つ分 (ファイル名と ES ファイル)</summary>
		private class M2tsJob
		{
			public string ClipFileName;
			public string M2TSFileName;
			public string IntermediateDir;
			public uint TSRecordingRate;
			public ArrayList EsFiles = new ArrayList();
		}

		// 呼び出しで受け取った値
		private ArrayList m_Jobs = new ArrayList();
		private MuxAppType m_AppType;
		private byte m_CopyPermission;
		private int m_StcSequenceCount;
		private MuxDriveType m_DriveType;
		private uint m_OutputBufferSize;
		private uint m_IntermediateBufferSize;
		private TSWRAP_AngleMode m_AngleMode;
		private MuxConnectionMode m_ConnectionMode;
		private SetCaptionParam m_Caption;
		private BDSystemUseDescriptor m_SystemUseDescriptor;
		private HdmvCopyControlDescriptor m_CopyControlDescriptor;
		private MuxOptionFlags m_MuxOption;

		// ワーカーの状態
		private Thread m_Worker;
		private ManualResetEvent m_Run = new ManualResetEvent(true);
		private volatile bool m_Cancel;
		private int m_CurrentJob;
		private int m_ReportedJob;
		private long m_Written;
		private long m_Total;
		private bool m_Finished;
		private bool m_Error;
		private StatusInfo m_ErrorInfo;

		protected CTSWapper()
		{
		}

		public CTSWapper(ErrorDelegate ed, WarningDelegate wd)
		{
			m_ErrDelegate = ed;
			m_WngDelegate = wd;
		}

		public virtual bool Cancel()
		{
			m_Cancel = true;
			m_Run.Set();
			return true;
		}

		public virtual bool Pause()
		{
			m_Run.Reset();
			return true;
		}

		public virtual bool Resume()
		{
			m_Run.Set();
			return true;
		}

		public virtual bool Termination(int millisecondsTimeout)
		{
			return m_Worker == null || m_Worker.Join(millisecondsTimeout);
		}

		/// <summary>作成中のファイルと進捗 (%)、ファイル完了は -1、全部終われば PROGRESS_COMPLETE</summary>
		public virtual ProgressRetCode GetProgress(out StatusInfo ExecuteStatusInfo)
		{
			lock (this)
			{
				ExecuteStatusInfo = Status("", 0);
				if (m_Error)
				{
					ExecuteStatusInfo = m_ErrorInfo;
					return ProgressRetCode.PROGRESS_ERROR;
				}
				if (m_ReportedJob < m_CurrentJob)
				{
					ExecuteStatusInfo = Status(((M2tsJob)m_Jobs[m_ReportedJob++]).M2TSFileName, -1);
				}
				else if (m_Finished)
				{
					return ProgressRetCode.PROGRESS_COMPLETE;
				}
				else if (m_CurrentJob < m_Jobs.Count)
				{
					ExecuteStatusInfo = Status(((M2tsJob)m_Jobs[m_CurrentJob]).M2TSFileName, m_Total == 0 ? 0 : m_Written * 100f / m_Total);
				}
				return ProgressRetCode.PROGRESS_CONTINUE;
			}
		}

		private StatusInfo Status(string fileName, float perc)
		{
			return MuxNotice.GetDetailMsg(MuxStatusCode.MUXSTCD_TSC_PROGRESS, "", perc, fileName);
		}

		public virtual bool AddEs(AddEsPram addes_struct)
		{
			((M2tsJob)m_Jobs[m_Jobs.Count - 1]).EsFiles.Add(addes_struct.VES_InputFileName);
			return true;
		}

		public virtual bool SetCopyPermissionIndicator(byte permission)
		{
			m_CopyPermission = permission;
			return true;
		}

		public virtual bool M2TS(ref M2TSPram m2tsPram)
		{
			return AddJob(m2tsPram.ClipFileName, m2tsPram.M2TSFileName, m2tsPram.IntermediateDir, m2tsPram.TSRecordingRate);
		}

		private bool AddJob(string clip, string m2ts, string dir, uint rate)
		{
			M2tsJob job = new M2tsJob();
			job.ClipFileName = clip;
			job.M2TSFileName = m2ts;
			job.IntermediateDir = dir;
			job.TSRecordingRate = rate;
			m_Jobs.Add(job);
			return true;
		}

		public virtual bool AddStcSequence()
		{
			m_StcSequenceCount++;
			return true;
		}

		public virtual bool SetApplicationType(MuxAppType applicationType)
		{
			m_AppType = applicationType;
			return true;
		}

		public virtual bool AttachM2ts(ref AttachM2TSParam attachM2TSParam)
		{
			return AddJob(attachM2TSParam.ClipFileName, attachM2TSParam.M2TSFileName, attachM2TSParam.IntermediateDir, attachM2TSParam.TSRecordingRate);
		}

		public virtual bool ConnectM2ts(string TSFileName)
		{
			return AddJob(Path.GetFileNameWithoutExtension(TSFileName), TSFileName, null, 0);
		}

		public virtual bool SetDriveType(MuxDriveType driveType)
		{
			m_DriveType = driveType;
			return true;
		}

		public virtual bool SetBufferSize(uint outPutRwBufferSize, uint intermediatefileRwBufferSize)
		{
			m_OutputBufferSize = outPutRwBufferSize;
			m_IntermediateBufferSize = intermediatefileRwBufferSize;
			return true;
		}

		public virtual bool SetAngleMode(TSWRAP_AngleMode angleMode)
		{
			m_AngleMode = angleMode;
			return true;
		}

		public virtual bool SetConnectionMode(MuxConnectionMode connectionMode)
		{
			m_ConnectionMode = connectionMode;
			return true;
		}

		public virtual bool Create()
		{
			m_Cancel = false;
			m_Worker = new Thread(Work);
			m_Worker.IsBackground = true;
			m_Worker.Start();
			return true;
		}

		/// <summary>ワーカー: M2TS ごとに ES ファイルを順に書く (小さく区切って一時停止・中止を見る)</summary>
		private void Work()
		{
			byte[] buf = new byte[16];
			for (int i = 0; i < m_Jobs.Count && !m_Cancel; i++)
			{
				M2tsJob job = (M2tsJob)m_Jobs[i];
				long total = 0;
				foreach (string es in job.EsFiles)
				{
					if (!File.Exists(es))
					{
						StatusInfo si = MuxNotice.GetDetailMsg(MuxStatusCode.ERR_FILE_NOT_FOUND, job.ClipFileName, 0, es);
						m_ErrDelegate(si);
						lock (this)
						{
							m_ErrorInfo = si;
							m_Error = true;
						}
						return;
					}
					total += new FileInfo(es).Length;
				}
				lock (this)
				{
					m_Written = 0;
					m_Total = total;
				}
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(job.M2TSFileName)));
				using (FileStream outStream = new FileStream(job.M2TSFileName, FileMode.Create))
				{
					foreach (string es in job.EsFiles)
					{
						using (FileStream inStream = File.OpenRead(es))
						{
							int n;
							while (!m_Cancel && (n = inStream.Read(buf, 0, buf.Length)) > 0)
							{
								outStream.Write(buf, 0, n);
								lock (this)
								{
									m_Written += n;
								}
								Thread.Sleep(20);
								m_Run.WaitOne();
							}
						}
					}
				}
				lock (this)
				{
					m_CurrentJob = i + 1;
				}
			}
			lock (this)
			{
				m_Finished = true;
			}
		}

		public virtual bool SetCaptionServiceDescriptor(ref SetCaptionParam setCaptionParam)
		{
			m_Caption = setCaptionParam;
			return true;
		}

		public virtual string GetTSCoreVersionNumber()
		{
			return GetType().Assembly.GetName().Version.ToString();
		}

		public virtual string GetMinorVersion()
		{
			return GetType().Assembly.GetName().Version.Minor.ToString();
		}

		/// <summary>前のグループを忘れる</summary>
		public virtual bool Clean()
		{
			lock (this)
			{
				m_Jobs = new ArrayList();
				m_StcSequenceCount = 0;
				m_Worker = null;
				m_CurrentJob = 0;
				m_ReportedJob = 0;
				m_Written = 0;
				m_Total = 0;
				m_Finished = false;
				m_Error = false;
			}
			return true;
		}

		public virtual void SetBDSystemUseDescriptor(BDSystemUseDescriptor SystemUseDescriptor)
		{
			m_SystemUseDescriptor = SystemUseDescriptor;
		}

		public virtual void SetHdmvCopyControlDescriptor(HdmvCopyControlDescriptor tsDescriptor)
		{
			m_CopyControlDescriptor = tsDescriptor;
		}

		public virtual void SetMuxOption(MuxOptionFlags optionFlags)
		{
			m_MuxOption = optionFlags;
		}
	}
}
