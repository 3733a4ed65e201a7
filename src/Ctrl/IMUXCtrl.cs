using System.Runtime.InteropServices;
using MuxCommon;

namespace Ctrl
{
	//---
	//	Call back function for Status
	delegate int CallBackFunc(StatusMsg pSts);

	internal interface IMUXCtrl
	{	//	Call me to get status msg in each event.
        void GetStatus(ref StatusMsg pSts);

        /// <summary>
        /// Each bool result is marshaled as a single byte, not a four-byte BOOL.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
		bool Cancel();

        [return: MarshalAs(UnmanagedType.U1)]
		bool Pause();

        [return: MarshalAs(UnmanagedType.U1)]
		bool Resume();

		//---
		//	Call next function related to the current status
		CompStatus CallNextFunc();
	}
}
