// Stand-in for the native TS multiplexer core: a local TS component.
using System;

using MuxBase;
using MuxCommon;

namespace TS_Wapper
{
	/// <summary>ローカルの TS コンポーネント</summary>
	public class CTSWapper : MarshalByRefObject, ITSComp
	{
		protected ErrorDelegate m_ErrDelegate;
		protected WarningDelegate m_WngDelegate;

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
			throw new NotImplementedException();
		}

		public virtual bool Pause()
		{
			throw new NotImplementedException();
		}

		public virtual bool Resume()
		{
			throw new NotImplementedException();
		}

		public virtual bool Termination(int millisecondsTimeout)
		{
			throw new NotImplementedException();
		}

		public virtual ProgressRetCode GetProgress(out StatusInfo ExecuteStatusInfo)
		{
			throw new NotImplementedException();
		}

		public virtual bool AddEs(AddEsPram addes_struct)
		{
			throw new NotImplementedException();
		}

		public virtual bool SetCopyPermissionIndicator(byte permission)
		{
			throw new NotImplementedException();
		}

		public virtual bool M2TS(ref M2TSPram m2tsPram)
		{
			throw new NotImplementedException();
		}

		public virtual bool AddStcSequence()
		{
			throw new NotImplementedException();
		}

		public virtual bool SetApplicationType(MuxAppType applicationType)
		{
			throw new NotImplementedException();
		}

		public virtual bool AttachM2ts(ref AttachM2TSParam attachM2TSParam)
		{
			throw new NotImplementedException();
		}

		public virtual bool ConnectM2ts(string TSFileName)
		{
			throw new NotImplementedException();
		}

		public virtual bool SetDriveType(MuxDriveType driveType)
		{
			throw new NotImplementedException();
		}

		public virtual bool SetBufferSize(uint outPutRwBufferSize, uint intermediatefileRwBufferSize)
		{
			throw new NotImplementedException();
		}

		public virtual bool SetAngleMode(TSWRAP_AngleMode angleMode)
		{
			throw new NotImplementedException();
		}

		public virtual bool SetConnectionMode(MuxConnectionMode connectionMode)
		{
			throw new NotImplementedException();
		}

		public virtual bool Create()
		{
			throw new NotImplementedException();
		}

		public virtual bool SetCaptionServiceDescriptor(ref SetCaptionParam setCaptionParam)
		{
			throw new NotImplementedException();
		}

		public virtual string GetTSCoreVersionNumber()
		{
			throw new NotImplementedException();
		}

		public virtual string GetMinorVersion()
		{
			throw new NotImplementedException();
		}

		public virtual bool Clean()
		{
			throw new NotImplementedException();
		}

		public virtual void SetBDSystemUseDescriptor(BDSystemUseDescriptor SystemUseDescriptor)
		{
			throw new NotImplementedException();
		}

		public virtual void SetHdmvCopyControlDescriptor(HdmvCopyControlDescriptor tsDescriptor)
		{
			throw new NotImplementedException();
		}

		public virtual void SetMuxOption(MuxOptionFlags optionFlags)
		{
			throw new NotImplementedException();
		}
	}
}
