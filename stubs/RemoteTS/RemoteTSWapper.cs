// Stand-in for the remote TS server's object: serves the TS component stand-in
// (TS_Wapper.CTSWapper) to remote callers over .NET Remoting.
using System;

using MuxBase;

namespace RemoteTS
{
	/// <summary>リモート TS コンポーネント</summary>
	public class RemoteTSWapper : TS_Wapper.CTSWapper
	{
		/// <summary>呼び出し元のエラー・警告デリゲートを登録する</summary>
		public bool SetDelegate(ErrorDelegate ed, WarningDelegate wd, string clientName)
		{
			m_ErrDelegate = ed;
			m_WngDelegate = wd;
			return true;
		}
	}
}
