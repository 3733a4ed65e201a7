// Stand-in for the native BD database writer (DBComp): writes one file per analysed XML.
using System;

using MuxBase;
using MuxCommon;

namespace DBComp
{
	public class CDBComp : IMuxComp
	{
		private ErrorDelegate m_ErrDelegate;
		private WarningDelegate m_WngDelegate;

		public CDBComp(ErrorDelegate ed, WarningDelegate wd)
		{
			m_ErrDelegate = ed;
			m_WngDelegate = wd;
		}

		public bool SetAuiPath(string auiPath) { throw new NotImplementedException(); }
		public bool Clean() { throw new NotImplementedException(); }
		public bool Initialize() { throw new NotImplementedException(); }
		public bool Cancel() { throw new NotImplementedException(); }
		public bool Pause() { throw new NotImplementedException(); }
		public bool Resume() { throw new NotImplementedException(); }
		public bool Termination(int millisecondsTimeout) { throw new NotImplementedException(); }
		public ProgressRetCode GetProgress(out StatusInfo ExecuteStatusInfo) { throw new NotImplementedException(); }
	}
}
