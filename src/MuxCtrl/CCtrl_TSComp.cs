/*
 * Steps one or more TS muxing back ends through a stage machine, one stage action per CallNextFunc
 * call: a local wrapper when no server list is given, otherwise one remote wrapper per server that
 * connects on its first turn. Back ends take turns in round robin, but a back end stays current
 * from picking a group until it starts creating, because the group, file and counters are single
 * shared fields. Groups are taken from the queue by CCtrl_SetM2TS, which can hold a group back
 * until its pair clip is done. Errors go through CompErrDelegate, which records the first and
 * cancels the back ends; CallNextFunc then reports it.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using MuxBase;
using Ctrl;
using TS_Wapper;
using MuxCommon;
using MuxParamReader;

namespace MuxCtrl
{
	/// <summary>
	/// The controller drives it through CallNextFunc, GetStatus, Cancel, Pause, Resume and
	/// Termination; each CallNextFunc call moves the current back end by at most one stage.
	/// </summary>
	internal sealed class CCtrl_TSComp : MuxBase.MuxWNotice, IMUXCtrl
	{
		// TSMainType - 2014/1/17 - start
		public class TSServerStruct
		{
			public string serverName;
			public System.Int32 port;
		}

		/// <summary>
		/// The length of tsServerInfo sets how many back ends are created; clientName is handed to
		/// every server in Connect.
		/// </summary>
		public class TSRemoteStruct
		{
			public TSServerStruct [] tsServerInfo;
			public string clientName;
		}
		// TSMainType - 2014/1/17 - end
		
		MuxCommon.StatusInfo errorStatus;
		/// <summary>
		/// Warning delegate from the controller; CompWngDelegate passes every back-end warning and
		/// its return value through it.
		/// </summary>
		MuxBase.WarningDelegate tsCompWarningDelegate;
		MuxParamReader.CParamReader paramReader;
		/// <summary>
		/// Read and written only through the TSCompSts property, which locks on tsExecInfoList.
		/// </summary>
		CompStatus tsCompSts;
		/// <summary>
		/// Queue of groups still to mux; a group leaves it when CCtrl_SetM2TS picks it, together
		/// with its first clip, and TSS_ATTACH_M2TS removes the remaining clips one by one.
		/// </summary>
		System.Collections.ArrayList m2tsCreateGroupList;
		/// <summary>
		/// These counters, currentGroup and currentTSFile exist once for all back ends, so they
		/// only describe the back end that is between TSS_M2TS and TSS_GET_PROGRESS.
		/// </summary>
		uint tsSequenceCount;
		uint currentSeqCnt;
		uint seqIfoEsCount;
		uint currentESCnt;
		MuxParamReader.CreateGroup currentGroup;

		/// <summary>
		/// Set only in the local case, where it is the single entry of tsExecInfoList.
		/// </summary>
		private TSExecuteInfo defaultTSExecuteInfo;
		
		string currentTSFile;
		/// <summary>
		/// False for the first clip of a group and true once a further clip is attached, which
		/// sends TSS_ADDES back to TSS_ATTACH_M2TS instead of into the per-group settings.
		/// </summary>
		bool isAlreadyAttached;
		
		// TSMainType - 2014/1/17 - start
		enum TsStage
		{
			/// <summary>
			/// CallNextFunc compares stages with &lt;= and &gt;=, so the order of these values
			/// decides when a back end gives up its turn.
			/// </summary>
			TSS_IDLE,
			TSS_INITIALIZE,
			TSS_M2TS,
			TSS_SET_APP_TYPE,
			TSS_ADDES,
			TSS_SET_COPY_PERM_IND,
			TSS_ADD_STC_SEQ,
			TSS_SET_CAP_SERV_DESC,
			TSS_SET_MUX_OPTION,
			TSS_SET_HDMV_COPY_CTRL_DESC,
			TSS_SET_SYSTEM_USE_DESC,
			TSS_SET_BUFFER_SIZE,
			TSS_SET_DRIVE_TYPE,
			TSS_ATTACH_M2TS,
			TSS_SET_ANGLE_MODE,
			TSS_SET_CONNECTION_MODE,
			TSS_CREATE,
			TSS_GET_PROGRESS,
			TSS_CLEAN,
			TSS_TERMINATION,
			TSS_ERROR = 20
		};

		/// <summary>
		/// State of one back end: its wrapper (null until a remote connect succeeds), stage, server
		/// address, last status read by GetStatus, and the clip it is muxing, which TSS_CLEAN
		/// clears.
		/// </summary>
		private class TSExecuteInfo
		{
			public TS_Wapper.ITSComp excuteTsComp;
			public TsStage excuteTsCurrentStage;
			public string excuteTsServerName;
			public int excuteTsPort;
			
			public Ctrl.StatusMsg excuteTsStatus;
			public System.String excuteTsClipFilename;
		}
		// TSMainType - 2014/1/17 - end
		
		TSExecuteInfo [] tsExecInfoList;
		/// <summary>
		/// Index of the back end being stepped; SetStatus, GetStatus, GetProgress and SetDriveType
		/// all act on this entry, so GetStatus right after CallNextFunc reports the back end just
		/// stepped.
		/// </summary>
		int currentExecNum;
		
		// TSMainType - 2014/1/17 - start
		string currentFile;
		string tsClientName;
		
		internal CCtrl_TSComp(MuxParamReader.CParamReader pParam, MuxBase.WarningDelegate pWD, TSRemoteStruct tsRemoteStruct)
			: base(pWD)
		{
			paramReader = pParam;
			tsCompWarningDelegate = pWD;
			m2tsCreateGroupList = pParam.GetM2TSCreateGroup();
			
			if (tsRemoteStruct == null)
			{
				defaultTSExecuteInfo = new TSExecuteInfo();
				// The local wrapper exists at once, so TSS_INITIALIZE finds it non-null and skips
				// the connect.
				defaultTSExecuteInfo.excuteTsComp = new TS_Wapper.CTSWapper(new MuxBase.ErrorDelegate(CompErrDelegate), new MuxBase.WarningDelegate(CompWngDelegate));
				tsExecInfoList = new TSExecuteInfo[] { defaultTSExecuteInfo };
			}
			else
			{
				// TS サーバーごとに一つ (接続は TSS_INITIALIZE で)
				tsClientName = tsRemoteStruct.clientName;
				tsExecInfoList = new TSExecuteInfo[tsRemoteStruct.tsServerInfo.Length];
				for (int i = 0; tsExecInfoList.Length > i; i++)
				{
					// Remote wrappers stay null here; each is created and connected in
					// TSS_INITIALIZE on its back end's first turn.
					tsExecInfoList[i] = new TSExecuteInfo();
					tsExecInfoList[i].excuteTsServerName = tsRemoteStruct.tsServerInfo[i].serverName;
					tsExecInfoList[i].excuteTsPort = tsRemoteStruct.tsServerInfo[i].port;
				}
			}
			
			// 各 TSExecuteInfo の段階とステータス (SetStatus は currentExecNum のものを書く)
			for (int i = 0; tsExecInfoList.Length > i; i++)
			{
				tsExecInfoList[i].excuteTsCurrentStage = TsStage.TSS_INITIALIZE;
				currentExecNum = i;
				SetStatus(GetDetailMsg(MuxStatusCode.MUXSTCD_TSC_PROGRESS, "", 0, ""));
			}
			// The first CallNextFunc advances before it steps: with two back ends it starts on
			// index 1, with one it stays on index 0.
			currentExecNum = 0;
		}

		internal bool CCtrl_TSCompInit()
		{
			// Only sets the status to NORMAL; CallNextFunc reads this status after every step, so
			// this must run before the first step.
			this.TSCompSts = CompStatus.COMP_STS_NORMAL;
			return true;
		}

		public CompStatus CallNextFunc()
		{
			bool rc = true;
			MuxBase.CLPI clpi;
			
			try
			{
				// 設定中 (TSS_M2TS の後 TSS_CREATE まで) は currentGroup などを共有するので同じ TSExecuteInfo を続ける
				TsStage stage = tsExecInfoList[currentExecNum].excuteTsCurrentStage;
				// The test uses the stage of the back end stepped last. Worked example with two
				// back ends: back end 0 is at TSS_SET_APP_TYPE, so the next call stays on 0; after
				// TSS_CREATE it is at TSS_GET_PROGRESS, so the following call moves to (0 + 1) % 2
				// = 1.
				if (stage <= TsStage.TSS_M2TS || stage >= TsStage.TSS_GET_PROGRESS)
				{
					currentExecNum = (currentExecNum + 1) % tsExecInfoList.Length;
				}
				TSExecuteInfo execInfo = tsExecInfoList[currentExecNum];
				TS_Wapper.ITSComp tsComp = execInfo.excuteTsComp;
				stage = execInfo.excuteTsCurrentStage;
				
				switch (stage)
				{
					case TsStage.TSS_INITIALIZE:
						// A null wrapper means a remote back end not yet connected. If Connect
						// throws, the error is recorded and the stage stays TSS_INITIALIZE, so
						// CallNextFunc returns COMP_STS_ERROR.
						if (tsComp == null)
						{
							CCtrl_RTSComp rtsComp = new CCtrl_RTSComp(new MuxBase.ErrorDelegate(CompErrDelegate), new MuxBase.WarningDelegate(CompWngDelegate), execInfo.excuteTsServerName, execInfo.excuteTsPort, tsClientName);
							try
							{
								rtsComp.Connect();
							}
							catch (System.Exception e)
							{
								CompErrDelegate(GetDetailMsg(MuxStatusCode.ERR_RTS_CONNECT, e.Message, 0, execInfo.excuteTsServerName + ":" + execInfo.excuteTsPort));
								break;
							}
							execInfo.excuteTsComp = rtsComp;
						}
						execInfo.excuteTsCurrentStage = TsStage.TSS_M2TS;
						break;
					
					case TsStage.TSS_M2TS:
						// If no group can be picked while groups remain, the stage stays TSS_M2TS
						// and the pick is retried on this back end's next turn; with the queue
						// empty the back end ends at TSS_TERMINATION.
						if (CCtrl_SetM2TS(execInfo))
						{
							// Cleared so that the first clip's ES lead on to the per-group
							// settings.
							isAlreadyAttached = false;
							clpi = paramReader.StrToCLPI(currentTSFile);
							TS_Wapper.M2TSPram m2tsPram = new TS_Wapper.M2TSPram();
							m2tsPram.ClipFileName = currentTSFile;
							// Example: a clip named 00001 gives 00001.m2ts inside
							// TS_M2TS_output_dir.
							m2tsPram.M2TSFileName = System.IO.Path.Combine(clpi.m2tsDirList.TS_M2TS_output_dir, currentTSFile + ".m2ts");
							m2tsPram.IntermediateDir = clpi.m2tsDirList.TS_Intermediatefile_dir;
							m2tsPram.TSRecordingRate = paramReader.GetRecordingRate(currentTSFile);
							rc = tsComp.M2TS(ref m2tsPram);
							execInfo.excuteTsCurrentStage = TsStage.TSS_SET_APP_TYPE;
						}
						else if (m2tsCreateGroupList.Count == 0)
						{
							execInfo.excuteTsCurrentStage = TsStage.TSS_TERMINATION;
						}
						break;
					
					case TsStage.TSS_SET_APP_TYPE:
						rc = tsComp.SetApplicationType(paramReader.StrToCLPI(currentTSFile).clipInfo.ApplicationType);
						execInfo.excuteTsCurrentStage = TsStage.TSS_ADD_STC_SEQ;
						break;
					
					case TsStage.TSS_ADD_STC_SEQ:
						// Starts the ES list of sequence currentSeqCnt: the ES counter is reset
						// and that sequence's ES count read; the sequence counter itself is reset
						// only when a clip is picked or attached.
						rc = tsComp.AddStcSequence();
						currentESCnt = 0;
						paramReader.GetCount_ES(currentTSFile, (int)currentSeqCnt, ref seqIfoEsCount);
						execInfo.excuteTsCurrentStage = TsStage.TSS_ADDES;
						break;
					
					case TsStage.TSS_ADDES:
						clpi = paramReader.StrToCLPI(currentTSFile);
						rc = tsComp.AddEs(CreateAddEsPram(clpi, clpi.stcSequenceInfo[currentSeqCnt].EsDataInfo[currentESCnt]));
						// Worked example: with 2 sequences of 3 ES each, three calls add ES 0 to
						// 2, then currentSeqCnt becomes 1 and TSS_ADD_STC_SEQ reads that
						// sequence's count; after its three ES currentSeqCnt reaches 2 and the
						// clip is done.
						if (++currentESCnt < seqIfoEsCount)
						{
							break;
						}
						if (++currentSeqCnt < tsSequenceCount)
						{
							execInfo.excuteTsCurrentStage = TsStage.TSS_ADD_STC_SEQ;
						}
						else
						{
							// Only the group's first clip goes through the copy permission,
							// caption, mux option, buffer size and drive type settings; attached
							// clips return to attach the next one.
							execInfo.excuteTsCurrentStage = isAlreadyAttached ? TsStage.TSS_ATTACH_M2TS : TsStage.TSS_SET_COPY_PERM_IND;
						}
						break;
					
					case TsStage.TSS_SET_COPY_PERM_IND:
						rc = tsComp.SetCopyPermissionIndicator(paramReader.StrToCLPI(currentTSFile).tpExtraHeader.copy_permission_indicator);
						execInfo.excuteTsCurrentStage = TsStage.TSS_SET_CAP_SERV_DESC;
						break;
					
					case TsStage.TSS_SET_CAP_SERV_DESC:
						// One descriptor call per video stream that has a caption service
						// descriptor; a clip with none makes no call here.
						foreach (MuxBase.StreamsInPS ps in paramReader.StrToCLPI(currentTSFile).programInfo)
						{
							VideoInfo video = ps.StreamCodingInfo.pInfo as VideoInfo;
							if (video != null && video.pCaptionServiceDescriptor != null)
							{
								TS_Wapper.SetCaptionParam caption = new TS_Wapper.SetCaptionParam();
								caption.Language = video.pCaptionServiceDescriptor.Language;
								caption.CcType = video.pCaptionServiceDescriptor.CcType;
								caption.Line21Field = video.pCaptionServiceDescriptor.Line21Field;
								caption.CaptionServiceNo = video.pCaptionServiceDescriptor.CaptionServiceNo;
								caption.EasyReader = video.pCaptionServiceDescriptor.EasyReader;
								caption.WideAspectRatio = video.pCaptionServiceDescriptor.WideAspectRatio;
								rc = tsComp.SetCaptionServiceDescriptor(ref caption);
							}
						}
						execInfo.excuteTsCurrentStage = TsStage.TSS_SET_MUX_OPTION;
						break;
					
					case TsStage.TSS_SET_MUX_OPTION:
						// Its result is not checked, as the wrapper method returns nothing.
						tsComp.SetMuxOption(paramReader.StrToCLPI(currentTSFile).muxOption);
						// CLPI は HDMV_TS_Descriptor を持たない (CCLIPReader が読まない) ので
						// TSS_SET_HDMV_COPY_CTRL_DESC と TSS_SET_SYSTEM_USE_DESC は呼ぶものがない
						execInfo.excuteTsCurrentStage = TsStage.TSS_SET_BUFFER_SIZE;
						break;
					
					case TsStage.TSS_SET_BUFFER_SIZE:
						clpi = paramReader.StrToCLPI(currentTSFile);
						rc = tsComp.SetBufferSize(clpi.m2tsDirList.TS_M2TS_output_RwBufferSize, clpi.m2tsDirList.TS_Intermediatefile_RwBufferSize);
						execInfo.excuteTsCurrentStage = TsStage.TSS_SET_DRIVE_TYPE;
						break;
					
					case TsStage.TSS_SET_DRIVE_TYPE:
						// Uses the project-wide drive type from the parameter reader, not a
						// per-clip value.
						rc = SetDriveType();
						execInfo.excuteTsCurrentStage = TsStage.TSS_ATTACH_M2TS;
						break;
					
					case TsStage.TSS_ATTACH_M2TS:
						// グループの残りの CLIP (アングルは AttachM2ts、シームレス接続は ConnectM2ts)
						if (currentGroup.pClipFileName.Count == 0)
						{
							execInfo.excuteTsCurrentStage = TsStage.TSS_SET_ANGLE_MODE;
							break;
						}
						// Each pass takes the next remaining clip of the group, attaches or
						// connects it, and then adds its sequences and ES through TSS_ADD_STC_SEQ
						// and TSS_ADDES before coming back here.
						currentTSFile = currentGroup.pClipFileName[0] as string;
						currentGroup.pClipFileName.RemoveAt(0);
						clpi = paramReader.StrToCLPI(currentTSFile);
						string m2tsFile = System.IO.Path.Combine(clpi.m2tsDirList.TS_M2TS_output_dir, currentTSFile + ".m2ts");
						if (currentGroup.AngleMode == TS_Wapper.TSWRAP_AngleMode.TSWRAP_ANGLE_MULTI)
						{
							TS_Wapper.AttachM2TSParam attachPram = new TS_Wapper.AttachM2TSParam();
							attachPram.ClipFileName = currentTSFile;
							attachPram.M2TSFileName = m2tsFile;
							attachPram.IntermediateDir = clpi.m2tsDirList.TS_Intermediatefile_dir;
							attachPram.TSRecordingRate = paramReader.GetRecordingRate(currentTSFile);
							rc = tsComp.AttachM2ts(ref attachPram);
						}
						else
						{
							rc = tsComp.ConnectM2ts(m2tsFile);
						}
						isAlreadyAttached = true;
						currentSeqCnt = 0;
						// Loads the sequence count of the newly attached clip; its ES count is
						// read in TSS_ADD_STC_SEQ.
						paramReader.GetCount_Sequence(currentTSFile, ref tsSequenceCount);
						execInfo.excuteTsCurrentStage = TsStage.TSS_ADD_STC_SEQ;
						break;
					
					case TsStage.TSS_SET_ANGLE_MODE:
						rc = tsComp.SetAngleMode(currentGroup.AngleMode);
						execInfo.excuteTsCurrentStage = TsStage.TSS_SET_CONNECTION_MODE;
						break;
					
					case TsStage.TSS_SET_CONNECTION_MODE:
						rc = tsComp.SetConnectionMode(currentGroup.SeamlessConnection);
						execInfo.excuteTsCurrentStage = TsStage.TSS_CREATE;
						break;
					
					case TsStage.TSS_CREATE:
						rc = tsComp.Create();
						execInfo.excuteTsCurrentStage = TsStage.TSS_GET_PROGRESS;
						break;
					
					case TsStage.TSS_GET_PROGRESS:
						// Polls until the wrapper reports completion; while it does not, the stage
						// stays and the round robin passes the turn to the next back end.
						if (GetProgress())
						{
							execInfo.excuteTsCurrentStage = TsStage.TSS_CLEAN;
						}
						break;
					
					case TsStage.TSS_CLEAN:
						rc = tsComp.Clean();
						SetStatus(GetDetailMsg(MuxStatusCode.MUXSTCD_TSC_PROGRESS, "", 0, ""));
						// Clearing the clip name lets CCtrl_SetM2TS pick a group whose master clip
						// was waiting for this clip as its pair.
						execInfo.excuteTsClipFilename = null;
						execInfo.excuteTsCurrentStage = TsStage.TSS_M2TS;
						break;
				}
				
				// A false result from any wrapper call is reported with the stage name as message
				// and the current file, which cancels the back ends and marks the component as
				// failed.
				if (!rc)
				{
					CompErrDelegate(GetDetailMsg(MuxStatusCode.M1F_C_MAIN, stage.ToString(), 0, currentTSFile));
				}
			}
			catch (System.Exception e)
			{
				// Exact type test: application exceptions are rethrown unchanged, anything else
				// goes to ThrowMuxErr with M1F_C_MAIN.
				if (e.GetType() == typeof(MuxBase.MuxApplicationException))
				{
					throw (e);
				}
				else
				{
					this.ThrowMuxErr(MuxStatusCode.M1F_C_MAIN, e.Message);
				}
			}
			
			if (this.TSCompSts == CompStatus.COMP_STS_ERROR)
			{
				// A recorded error overrides the step's result: its status is copied into the
				// current back end, and MsgType is set separately because SetStatus does not write
				// it.
				SetStatus(errorStatus);
				tsExecInfoList[currentExecNum].excuteTsStatus.MsgType = Ctrl.MessageType.MSGTYPE_ERROR;
				return CompStatus.COMP_STS_ERROR;
			}
			if (this.TSCompSts == CompStatus.COMP_STS_CANCEL)
			{
				return CompStatus.COMP_STS_CANCEL;
			}
			// Completion needs every back end at TSS_TERMINATION; until then the result is
			// COMP_STS_NORMAL even when the current back end is idle at TSS_TERMINATION.
			if (IsAllTermination())
			{
				SetStatus(GetDetailMsg(MuxStatusCode.MUXSTCD_TSC_END, "", 0, ""));
				return CompStatus.COMP_STS_COMPLETE;
			}
			return CompStatus.COMP_STS_NORMAL;
		}

		// ESData と CLPI の StreamCodingInfo (stream_PID で探す) から AddEs のパラメータを作る
		TS_Wapper.AddEsPram CreateAddEsPram(MuxBase.CLPI clpi, MuxBase.ESData es)
		{
			TS_Wapper.AddEsPram addEsPram = new TS_Wapper.AddEsPram();
			MuxBase.StreamCodingInfo codingInfo = null;
			
			// The coding info is taken from the last programInfo entry whose PID equals the ES
			// PID; the ES PID must appear in clpi.programInfo.
			foreach (MuxBase.StreamsInPS ps in clpi.programInfo)
			{
				if (ps.StreamPID == es.Stream_PID)
				{
					codingInfo = ps.StreamCodingInfo;
				}
			}
			
			// AC3 and DTS audio get their subtype with the extra fields; every other coding type
			// uses the base parameter created above.
			if (codingInfo.pInfo is AudioInfoAC3)
			{
				TS_Wapper.AddEsPramAC3Audio ac3 = new TS_Wapper.AddEsPramAC3Audio();
				ac3.ac3Type = ((AudioInfoAC3)codingInfo.pInfo).ac3Type;
				ac3.mlpSampleingRate = ((AudioInfoAC3)codingInfo.pInfo).mlpSampleingRate;
				addEsPram = ac3;
			}
			else if (codingInfo.pInfo is AudioInfoDTS)
			{
				TS_Wapper.AddEsPramDTSAudio dts = new TS_Wapper.AddEsPramDTSAudio();
				dts.dtsType = ((AudioInfoDTS)codingInfo.pInfo).dtsType;
				addEsPram = dts;
			}
			
			// The shared fields are filled after the subtype is chosen, so they reach whichever
			// object is returned.
			addEsPram.Stream_PID = es.Stream_PID;
			addEsPram.StreamCodingType = codingInfo.Type;
			addEsPram.StreamPresentationStartTime = es.StreamPresentationStartTime;
			addEsPram.VES_InputFileName = es.VES_InputFileName;
			addEsPram.MUI_InputFileName = es.MUI_InputFileName;
			addEsPram.OUI_InputFileName = es.OUI_InputFileName;
			addEsPram.RwBufferSize = es.ESData_RwBufferSize;
			return addEsPram;
		}

		public sealed override bool Cancel()
		{
			try
			{
				// An error already recorded is kept, so a cancel during error handling still
				// reports COMP_STS_ERROR.
				if (this.TSCompSts != CompStatus.COMP_STS_ERROR)
				{
					this.TSCompSts = CompStatus.COMP_STS_CANCEL;
				}
				
				for (int i = 0; tsExecInfoList.Length > i; i++)
				{
					// Each back end is cancelled under the same lock on this that CompErrDelegate
					// holds while it cancels; back ends without a wrapper are skipped.
					System.Threading.Monitor.Enter(this);
					
					try
					{
						if (tsExecInfoList[i].excuteTsComp != null)
						{
							tsExecInfoList[i].excuteTsComp.Cancel();
						}
					}
					finally
					{
						System.Threading.Monitor.Exit(this);
					}
				}
			}
			catch (System.Exception e)
			{
				if (e.GetType() == typeof(MuxBase.MuxApplicationException))
				{
					throw (e);
				}
				else
				{
					this.ThrowMuxErr(MuxStatusCode.M1F_C_MAIN, e.Message);
				}
			}
			
			return true;
		}

		public sealed override bool Pause()
		{
			
			try
			{
				for (int i = 0; tsExecInfoList.Length > i; i++)
				{
					System.Threading.Monitor.Enter(this);
					
					try
					{
						if (tsExecInfoList[i].excuteTsComp != null)
						{
							// The loop stops at the first back end that refuses; back ends before
							// it stay paused, and finally still releases the lock.
							if (!tsExecInfoList[i].excuteTsComp.Pause())
							{
								return false;
							}
						}
					}
					finally
					{
						System.Threading.Monitor.Exit(this);
					}
				}
			}
			catch (System.Exception e)
			{
				if (e.GetType() == typeof(MuxBase.MuxApplicationException))
				{
					throw (e);
				}
				else
				{
					this.ThrowMuxErr(MuxStatusCode.M1F_C_MAIN, e.Message);
				}
			}
			
			return true;
		}

		public sealed override bool Resume()
		{
			try
			{
				for (int i = 0; tsExecInfoList.Length > i; i++)
				{
					
					System.Threading.Monitor.Enter(this);
					
					try
					{
						if (tsExecInfoList[i].excuteTsComp != null)
						{
							// As in Pause, the first refusal ends the loop, leaving later back
							// ends paused.
							if (!tsExecInfoList[i].excuteTsComp.Resume())
							{
								return false;
							}
						}
					}
					finally
					{
						System.Threading.Monitor.Exit(this);
					}
				}
			}
			catch (System.Exception e)
			{
				if (e.GetType() == typeof(MuxBase.MuxApplicationException))
				{
					throw (e);
				}
				else
				{
					this.ThrowMuxErr(MuxStatusCode.M1F_C_MAIN, e.Message);
				}
			}
			
			return true;
		}

		// TSMainType - 2014/1/17 - start
		public bool Termination(int millisecondsTimeout)
		{
			bool rc = true;
			try
			{
				// Back ends without a wrapper are skipped; a failure on one does not stop the
				// others, and the status becomes COMP_STS_COMPLETE only when all succeeded.
				if (null == tsExecInfoList)
				{
					return true;
				}
				
				for (int i = 0; tsExecInfoList.Length > i; i++)
				{
					if (tsExecInfoList[i].excuteTsComp == null) continue;
					
					if (!tsExecInfoList[i].excuteTsComp.Termination(millisecondsTimeout)) rc = false;
				}
				
				if (rc) this.TSCompSts = CompStatus.COMP_STS_COMPLETE;
			}
			catch (System.Exception e)
			{
				if (e.GetType() == typeof(MuxBase.MuxApplicationException))
				{
					throw (e);
				}
				else
				{
					this.ThrowMuxErr(MuxStatusCode.M1F_C_MAIN, e.Message);
				}
			}
			
			return rc;
		}
		// TSMainType - 2014/1/17 - end

		public sealed override void GetStatus(ref Ctrl.StatusMsg sm)
		{
			// TSMainType - 2014/1/17 - start
			sm.MsgType	= tsExecInfoList[currentExecNum].excuteTsStatus.MsgType;
			// Copies the status of the back end at currentExecNum; the status of other back ends
			// is only seen when their turn comes.
			sm.StatusNum	= tsExecInfoList[currentExecNum].excuteTsStatus.StatusNum;
			sm.pMsgStr	= tsExecInfoList[currentExecNum].excuteTsStatus.pMsgStr;
			sm.pMsgStr2	= tsExecInfoList[currentExecNum].excuteTsStatus.pMsgStr2;
			sm.pFileName	= tsExecInfoList[currentExecNum].excuteTsStatus.pFileName;
			sm.Perc = tsExecInfoList[currentExecNum].excuteTsStatus.Perc;
		}
		
		public void CompErrDelegate(MuxCommon.StatusInfo errorInfo)
		{
			int i;
			
			try
			{
				System.Threading.Monitor.Enter(this);
				
				// Only the first error is recorded; later ones are ignored while the status stays
				// COMP_STS_ERROR.
				if (this.TSCompSts != CompStatus.COMP_STS_ERROR)
				{
					// A disk overflow is recorded without cancelling the back ends; any other
					// error cancels every back end that has a wrapper.
					if (errorInfo.StatusNum != MuxStatusCode.ERR_DISK_OVERFLOW)
					{
						for (i= 0; tsExecInfoList.Length > i; i++)
						{
							if (tsExecInfoList[i].excuteTsComp != null)
							{
								try
								{
									// A remoting exception from a server that is gone is ignored
									// so the remaining back ends are still cancelled.
									tsExecInfoList[i].excuteTsComp.Cancel();
								}
								catch (System.Runtime.Remoting.RemotingException)
								{
								}
							}
						}
					}
					
					this.errorStatus = errorInfo;
					this.TSCompSts = CompStatus.COMP_STS_ERROR;
				}
			}
			catch (System.Exception e)
			{
				if (e.GetType() == typeof(MuxBase.MuxApplicationException))
				{
					throw (e);
				}
				else
				{
					this.ThrowMuxErr(MuxStatusCode.M1F_C_MAIN, e.Message);
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		public int CompWngDelegate(MuxCommon.StatusInfo errorInfo)
		{
			return tsCompWarningDelegate(errorInfo);
		}

		bool GetProgress()
		{
			bool retValue;
			TSExecuteInfo tsExecInfo = null;
			tsExecInfo = tsExecInfoList[currentExecNum];
			
			MuxCommon.StatusInfo si = new MuxCommon.StatusInfo();
			// Asks the current back end for progress; the returned status is stored on it even
			// when the result is an error.
			MuxBase.ProgressRetCode progress = tsExecInfo.excuteTsComp.GetProgress(out si);
			
			if (progress == MuxBase.ProgressRetCode.PROGRESS_ERROR)
			{
				// This path marks the error without calling CompErrDelegate.
				TSCompSts = CompStatus.COMP_STS_ERROR;
			}
			
			//Set Status
			this.SetStatus(si);
			
			if (MuxBase.ProgressRetCode.PROGRESS_COMPLETE == progress)
			{
				retValue = true;
			}
			else
			{
				// Module1.Sleep(500) runs on the calling thread after each poll that is not yet
				// complete.
				Module1.Sleep(500);
				retValue = false;
			}
			
			return retValue;
		}

		bool SetDriveType()
		{
			TS_Wapper.ITSComp tsWrap = null;
			bool retValue;
			tsWrap = tsExecInfoList[currentExecNum].excuteTsComp;
			
			currentFile = "";
			
			if (!tsWrap.SetDriveType(paramReader.GetDriveType()))
			{
				retValue = false;
			}
			else
			{
				retValue = true;
			}
			return retValue;
		}

		void SetStatus(MuxCommon.StatusInfo si)
		{
			// Writes only the number, texts, file name and percentage of the current back end's
			// status; MsgType is left as it was.
			tsExecInfoList[currentExecNum].excuteTsStatus.StatusNum = si.StatusNum;
			tsExecInfoList[currentExecNum].excuteTsStatus.pMsgStr = si.ResultTemplate1;
			tsExecInfoList[currentExecNum].excuteTsStatus.pMsgStr2 = si.ResultTemplate2;
			tsExecInfoList[currentExecNum].excuteTsStatus.pFileName = si.FileName;
			tsExecInfoList[currentExecNum].excuteTsStatus.Perc = si.Percentage;
		}

		bool IsAllTermination()
		{
			for (int i = 0; tsExecInfoList.Length > i; i++)
			{
				// An empty list counts as all terminated.
				if (tsExecInfoList[i].excuteTsCurrentStage != TsStage.TSS_TERMINATION)
				{
					return false;
				}
			}
			return true;
		}

		bool CCtrl_SetM2TS(TSExecuteInfo TSExecInfo)
		{
			int i, j;
			bool rc = true;
			bool retVal = false;
			String AttachClip = null;
			MuxBase.DbInformation_SeenFromClip clip = null;

			String clipFilename, equalCheckClipFilename;

			// Scans the queue from the front and picks the first group whose first clip is not
			// held back; the picked group becomes currentGroup with its counters reset.
			for (i = 0; i < m2tsCreateGroupList.Count; i++)
			{
				MuxParamReader.CreateGroup currentGp = m2tsCreateGroupList[i] as MuxParamReader.CreateGroup;
				// Every group must hold at least one clip name, because its first entry is read as
				// the clip to start with.
				AttachClip = currentGp.pClipFileName[0] as string;
				clip = paramReader.StrToSeenFromClip(AttachClip);

				rc = true;
				// Only a group whose first clip is an IR06_TYPE_MASTER_VALUE clip of application
				// type MxAppTyp_3Dsv is checked; others are picked at once.
				if (MuxBase.MVC_Type.IR06_TYPE_MASTER_VALUE == clip.MyClipType && MuxAppType.MxAppTyp_3Dsv == clip.application_type)
				{

					for (j = 0; j < clip.PairClip.Count; j++)
					{
						MuxBase.DbInformation_SeenFromClip pair = clip.PairClip[j] as MuxBase.DbInformation_SeenFromClip;
						clipFilename = pair.ClipFileName;

						for (int h = 0; h < tsExecInfoList.Length; h++)
						{
							// The pair clip blocks the group while any back end still holds it as
							// its clip and is not at TSS_TERMINATION.
							equalCheckClipFilename = tsExecInfoList[h].excuteTsClipFilename;
							if (System.String.Equals(clipFilename, equalCheckClipFilename) && TsStage.TSS_TERMINATION != tsExecInfoList[h].excuteTsCurrentStage)
							{
								rc = false;
							}
							else continue;
						}

						if (rc == true)
						{
							// It also blocks while a queued group starts with the pair clip.
							// Worked example: queue [A, B] where master A pairs with B: A is
							// skipped and B is picked; A is picked only after B's back end passes
							// TSS_CLEAN and clears its clip name.
							for (int k = 0; k < m2tsCreateGroupList.Count; k++)
							{
								MuxParamReader.CreateGroup next = m2tsCreateGroupList[k] as MuxParamReader.CreateGroup;
								equalCheckClipFilename = next.pClipFileName[0] as String;
								if (System.String.Equals(clipFilename, equalCheckClipFilename))
								{
									rc = false;
								}
								else continue;
							}
						}

						if (!rc)
						{
							break;
						}
					}
				}
				if (rc == true)
				{
					currentGroup = currentGp;
					currentTSFile = AttachClip;

					currentESCnt = 0;
					currentSeqCnt = 0;

					// Counts for the first sequence are read here; the first TSS_ADD_STC_SEQ reads
					// the same ES count again.
					paramReader.GetCount_Sequence(currentTSFile, ref tsSequenceCount);
					paramReader.GetCount_ES(currentTSFile, (int)currentSeqCnt, ref seqIfoEsCount);

					TSExecInfo.excuteTsClipFilename = currentTSFile;
					
					// Removing the group and its first clip leaves only the clips TSS_ATTACH_M2TS
					// still has to add.
					m2tsCreateGroupList.RemoveAt(i);
					currentGroup.pClipFileName.RemoveAt(0);
					retVal = true;
					break;
				}
			}
			return retVal;
		}

		CompStatus TSCompSts
		{
			get
			{
				// The property locks on tsExecInfoList, a different object from the lock on this
				// used by Cancel, Pause, Resume and CompErrDelegate.
				System.Threading.Monitor.Enter(tsExecInfoList);
				try
				{
					return this.tsCompSts;
				}
				finally
				{
					System.Threading.Monitor.Exit(tsExecInfoList);
				}
			}
			set
			{
				System.Threading.Monitor.Enter(tsExecInfoList);
				try
				{
					this.tsCompSts = value;
				}
				finally
				{
					System.Threading.Monitor.Exit(tsExecInfoList);
				}
			}
		}
		// TSMainType - 2014/1/17 - end
	}

		
	//CCtrl_RTSComp.cs
	internal class CCtrl_RTSComp: MarshalByRefObject, TS_Wapper.ITSComp
	{
		/// <summary>
		/// Proxy for the server object, set in Connect; the ITSComp methods below forward to it.
		/// </summary>
		public RemoteTS.RemoteTSWapper rtsComp;
		public System.Runtime.Remoting.Lifetime.ILease rtsLease;
		public System.Runtime.Remoting.Lifetime.ISponsor rtsSponsor;
		
		private MuxBase.ErrorDelegate rtsCompErrorDelegate;
		private MuxBase.WarningDelegate rtsCompWarningDelegate;
		
		private string serverName;
		private int portNum;
		private string clientName;
		
		
		public CCtrl_RTSComp(MuxBase.ErrorDelegate ed, MuxBase.WarningDelegate wd, string sName, int port, string cName)
		{
			// The server reports through rtsErrDelegate and rtsWngDelegate, which call these
			// delegates.
			rtsCompErrorDelegate += ed;
			rtsCompWarningDelegate += wd;
			
			serverName = sName;
			portNum = port;
			clientName = cName;
		}
		
		public void rtsErrDelegate(MuxCommon.StatusInfo si)
		{
			rtsCompErrorDelegate(si);
		}

		public int rtsWngDelegate(MuxCommon.StatusInfo si)
		{
			return rtsCompWarningDelegate(si);
		}

		// TS サーバーにつなぐ (TCP チャネルはプロセスで一度だけ登録: 0 番ポートでコールバックを受ける)
		public void Connect()
		{
			// The TCP channel is registered once per process: the lock on the type and the static
			// flag keep two back ends connecting at once from registering it twice. Port 0 lets
			// the system choose a free port for callbacks from the servers.
			lock (typeof(CCtrl_RTSComp))
			{
				if (!channelRegistered)
				{
					System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider serverProv = new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider();
					// A Full filter level lets the binary formatter accept delegates and object
					// references from the server, which the callbacks need.
					serverProv.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
					System.Collections.IDictionary props = new System.Collections.Hashtable();
					props["port"] = 0;
					System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(new System.Runtime.Remoting.Channels.Tcp.TcpChannel(props, new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider(), serverProv), false);
					channelRegistered = true;
				}
			}
			
			// Any exception thrown here or in the calls below reaches the TSS_INITIALIZE handler
			// and is reported as ERR_RTS_CONNECT.
			rtsComp = (RemoteTS.RemoteTSWapper)System.Activator.GetObject(typeof(RemoteTS.RemoteTSWapper), "tcp://" + serverName + ":" + portNum + "/RemoteTSWapper");
			rtsLease = (System.Runtime.Remoting.Lifetime.ILease)System.Runtime.Remoting.RemotingServices.GetLifetimeService(rtsComp);
			rtsSponsor = new CRtsSponsor(this);
			// The sponsor keeps the remote object's lease alive for as long as this process
			// answers Renewal.
			rtsLease.Register(rtsSponsor);
			// The server is given delegates to this object's forwarding methods plus the client
			// name.
			rtsComp.SetDelegate(new MuxBase.ErrorDelegate(rtsErrDelegate), new MuxBase.WarningDelegate(rtsWngDelegate), clientName);
		}
		
		private static bool channelRegistered;

		public bool canConnectionClose()
		{
			// Always false, so CRtsSponsor always extends the lease by 20 seconds.
			return false;
		}

		public virtual MuxBase.ProgressRetCode GetProgress(out MuxCommon.StatusInfo ExecuteStatusInfo)
		{
			return rtsComp.GetProgress(out ExecuteStatusInfo);
		}

		public virtual bool Resume()
		{
			return rtsComp.Resume();
		}

		public virtual bool Pause()
		{
			return rtsComp.Pause();
		}

		public virtual bool Cancel()
		{
			return rtsComp.Cancel();
		}

		public virtual bool Termination(int millisecondsTimeout)
		{
			
			try
			{
				// Termination and AddEs turn any exception into false; the other forwarding
				// methods let exceptions reach CallNextFunc's handler.
				return rtsComp.Termination(millisecondsTimeout);
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		public virtual bool AddEs (AddEsPram addes_struct)
		{
			try
			{
				return rtsComp.AddEs(addes_struct);
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		// 2009-11-24 BDROToolST0002LK Add Start The Copy Permission Indicator Setting Process function
		public virtual bool SetCopyPermissionIndicator (byte permission)
		{
			// TSMainType - 2014/1/17 - start
			return rtsComp.SetCopyPermissionIndicator(permission);
			// TSMainType - 2014/1/17 - end
		}
		// 2009-11-24 BDROToolST0002LK Add End

		public virtual bool M2TS(ref M2TSPram m2tsPram)
		{
			// TSMainType - 2014/1/17 - start
			return rtsComp.M2TS(ref m2tsPram);
			// TSMainType - 2014/1/17 - end
		}

		public virtual bool AddStcSequence()
		{
			// TSMainType - 2014/1/17 - start
			return rtsComp.AddStcSequence();
			// TSMainType - 2014/1/17 - end
		}

		public virtual bool SetApplicationType(MuxBase.MuxAppType applicationType)
		{
			// TSMainType - 2014/1/17 - start
			return rtsComp.SetApplicationType(applicationType);
			// TSMainType - 2014/1/17 - end
		}
		
		// TSMainType - 2014/1/17 - start
		public virtual bool AttachM2ts(ref AttachM2TSParam attachM2TSParam)
		{
			return rtsComp.AttachM2ts(ref attachM2TSParam);
		}
		
		public virtual bool ConnectM2ts(string TSFileName)
		{
			return rtsComp.ConnectM2ts(TSFileName);
		}
		
		public virtual bool SetDriveType(MuxDriveType driveType)
		{
			return rtsComp.SetDriveType(driveType);
		}

		public virtual bool SetBufferSize(uint outPutRwBufferSize, uint intermediatefileRwBufferSize)
		{
			return rtsComp.SetBufferSize(outPutRwBufferSize, intermediatefileRwBufferSize);
		}
		// TSMainType - 2014/1/17 - end

		public virtual bool SetAngleMode(TS_Wapper.TSWRAP_AngleMode angleMode)
		{
			return rtsComp.SetAngleMode(angleMode);
		}

		public virtual bool SetConnectionMode(MuxBase.MuxConnectionMode connectionMode)
		{
			return rtsComp.SetConnectionMode(connectionMode);
		}

		public virtual bool Create()
		{
			return rtsComp.Create();
		}

		public virtual bool SetCaptionServiceDescriptor(ref TS_Wapper.SetCaptionParam setCaptionParam)
		{
			return rtsComp.SetCaptionServiceDescriptor(ref setCaptionParam);
		}

		public virtual string GetTSCoreVersionNumber()
		{
			return rtsComp.GetTSCoreVersionNumber();
		}

		public virtual string GetMinorVersion()
		{
			return rtsComp.GetMinorVersion();
		}

		public virtual bool Clean()
		{
			return rtsComp.Clean();
		}

		// TSMainType - 2014/1/17 - start
		public virtual void SetBDSystemUseDescriptor(MuxBase.BDSystemUseDescriptor SystemUseDescriptor)
		{
			rtsComp.SetBDSystemUseDescriptor(SystemUseDescriptor);
		}
	
		public virtual void SetHdmvCopyControlDescriptor(MuxBase.HdmvCopyControlDescriptor tsDescriptor)
		{
			rtsComp.SetHdmvCopyControlDescriptor(tsDescriptor);
		}

		public virtual void SetMuxOption(MuxBase.MuxOptionFlags optionFlags)
		{
			rtsComp.SetMuxOption(optionFlags);
		}
		// TSMainType - 2014/1/17 - end

	}
	
	//CRtsSponsor.cs
	internal class CRtsSponsor: MarshalByRefObject, System.Runtime.Remoting.Lifetime.ISponsor
	{
		private CCtrl_RTSComp rtscomp;
		public CRtsSponsor(CCtrl_RTSComp rts)
		{
			this.rtscomp = rts;
		}

		public virtual TimeSpan Renewal(System.Runtime.Remoting.Lifetime.ILease lease)
		{
			System.TimeSpan ts;
			// Called by the remoting lifetime service when the lease runs out; returning
			// TimeSpan.Zero would let it expire.
			if (rtscomp.canConnectionClose())
			{
				ts = System.TimeSpan.Zero; // 強制終了
			}
			else
			{
				ts = System.TimeSpan.FromSeconds(20.0); // 20秒延長
			}
			return ts;
		}
	}
}
