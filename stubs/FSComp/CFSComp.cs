// Stand-in for the native UDF allocation / disc-image writer (FSComp).
using System;

using MuxBase;
using MuxCommon;

namespace FsTypes
{
}

namespace FSComp
{
	public class CFSComp : IMuxComp
	{
		private ErrorDelegate m_ErrDelegate;
		private WarningDelegate m_WngDelegate;

		public CFSComp(ErrorDelegate ed, WarningDelegate wd)
		{
			m_ErrDelegate = ed;
			m_WngDelegate = wd;
		}

		public bool DB_Allocation() { throw new NotImplementedException(); }
		public bool Initialize() { throw new NotImplementedException(); }
		public bool Cancel() { throw new NotImplementedException(); }
		public bool Pause() { throw new NotImplementedException(); }
		public bool Resume() { throw new NotImplementedException(); }
		public bool Termination(int millisecondsTimeout) { throw new NotImplementedException(); }
		public ProgressRetCode GetProgress(out StatusInfo ExecuteStatusInfo) { throw new NotImplementedException(); }
	}
}
