/*
 * Implements ITSComp as a pass-through to a RemoteTSWapper held in rtsComp, and derives from
 * MarshalByRefObject so remoting uses the object by reference rather than copying it. The
 * constructor only records the error and warning delegates plus the server name, port and client
 * name, and rtsComp has to be assigned before any forwarding method runs. Callbacks from the
 * remote side arrive through rtsErrDelegate and rtsWngDelegate and are passed on to the stored
 * delegates. Only Termination and AddEs turn exceptions into a false result, while the other
 * forwarders let them propagate to the caller.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;
using MuxFile;
using MuxTool;
using MuxCommon;
using MuxFileConst;
using MuxSetting;
using MuxParamReader;

using TS_Wapper;

using RemoteTS;
namespace Ctrl
{
	internal partial class CCtrl_RTSComp : MarshalByRefObject, ITSComp
	{
		/// <summary>
		/// This is the target of every forwarding method. The constructor does not set it, so a
		/// call made before it is assigned throws NullReferenceException.
		/// </summary>
		public RemoteTSWapper rtsComp;
		public ILease rtsLease;
		public ISponsor rtsSponsor;
		MuxCommon.ErrorDelegate	rtsCompErrorDelegate;
		MuxCommon.WarningDelegate rtsCompWarningDelegate;
		private string			serverName;
		private int				portNum;
		private string			clientName;
		public CCtrl_RTSComp( ErrorDelegate ed , WarningDelegate wd , string sName , int port , string cName )
		{
			// Combining onto the still-null delegate field with += leaves the field holding
			// exactly the passed delegate.
			rtsCompErrorDelegate += ed;
			rtsCompWarningDelegate += wd;
			serverName = sName;
			portNum = port;
			clientName = cName;
		}
		public void rtsErrDelegate(MuxCommon.StatusInfo si)
		{
			StatusInfo _errorInfo = si;
			rtsCompErrorDelegate(_errorInfo);
		}
		/// <summary>
		/// The local warning handler's integer result is returned unchanged, so the remote side
		/// receives whatever value that handler produced.
		/// </summary>
		public int rtsWngDelegate(MuxCommon.StatusInfo si)
		{
			MuxCommon.StatusInfo _errorInfo = si;
			return rtsCompWarningDelegate(_errorInfo);
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public bool canConnectionClose()
		{
			// Always reports that the connection may not be closed.
			return false;
		}
		public virtual ProgressRetCode GetProgress(out StatusInfo ExecuteStatusInfo)
		{
			return rtsComp.GetProgress( out ExecuteStatusInfo );
		}

		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Resume()
		{
			return rtsComp.Resume();
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Pause()
		{
			return rtsComp.Pause();
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Cancel()
		{
			return rtsComp.Cancel();
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Termination(int millisecondsTimeout)
		{
			// Any exception from the remote call, including a remoting failure, is reported as an
			// unsuccessful termination instead of being thrown.
			try
			{
				return rtsComp.Termination(millisecondsTimeout);
			}
			catch (System.Exception)
			{
				return false;
			}
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool AddEs( TS_Wapper.AddEsPram addes_struct )
		{
			// As with Termination, every exception is caught and becomes false, so the caller
			// cannot tell a thrown error from a plain refusal.
			try
			{
				return rtsComp.AddEs(addes_struct);
			}
			catch (System.Exception)
			{
				return false;
			}
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SetCopyPermissionIndicator(byte permission)
		{
			return rtsComp.SetCopyPermissionIndicator(permission);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool M2TS(ref TS_Wapper.M2TSPram m2tsPram)
		{
			// The parameter is passed by reference, so any values the wrapper writes into it reach
			// the caller.
			return rtsComp.M2TS( ref m2tsPram );
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool AddStcSequence()
		{
			return rtsComp.AddStcSequence();
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SetApplicationType(MuxAppType applicationType)
		{
			return rtsComp.SetApplicationType( applicationType );
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool AttachM2ts( ref TS_Wapper.AttachM2TSParam attachM2TSParam )
		{
			return rtsComp.AttachM2ts( ref attachM2TSParam );
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool ConnectM2ts(string TSFileName)
		{
			return rtsComp.ConnectM2ts( TSFileName );
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SetDriveType(MuxDriveType driveType)
		{			
			return rtsComp.SetDriveType(driveType);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SetBufferSize(uint outPutRwBufferSize, uint intermediatefileRwBufferSize)
		{
			return rtsComp.SetBufferSize(outPutRwBufferSize, intermediatefileRwBufferSize);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SetAngleMode(TSWRAP_AngleMode angleMode)
		{
			return rtsComp.SetAngleMode( angleMode );
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool SetConnectionMode(MuxConnectionMode connectionMode)
		{
			return rtsComp.SetConnectionMode(connectionMode);
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Create()
		{
			return rtsComp.Create();
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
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
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Clean()
		{			
			return rtsComp.Clean();
		}
		/// <summary>
		/// Unlike the bool forwarders, these three return nothing, so from the call itself an
		/// exception is the only sign of failure.
		/// </summary>
		public virtual void SetBDSystemUseDescriptor( TS_Wapper.BDSystemUseDescriptor SystemUseDescriptor )
		{
			rtsComp.SetBDSystemUseDescriptor(SystemUseDescriptor);
		}
		public virtual void SetHdmvCopyControlDescriptor( TS_Wapper.HdmvCopyControlDescriptor tsDescriptor )
		{
			rtsComp.SetHdmvCopyControlDescriptor(tsDescriptor);
		}
		public virtual void SetMuxOption(TS_Wapper.MuxOptionFlags optionFlags)
		{
			rtsComp.SetMuxOption(optionFlags);
		}

	}
}
