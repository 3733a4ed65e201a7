/*
 * Supplies the stage list and component field for the FS control class, and formats its status
 * messages. SetStatus turns a message, file name and percentage into a StatusInfo tagged with the
 * FS component code, then copies its fields into the shared status message.
 */
using MuxParamReader;
using MuxTool;
using MuxFileConst;
using MuxFile;
using MuxCommon;

using FSComp; 
namespace Ctrl
{
	internal partial class CCtrl_FSComp : CCtrl_CompBase
	{

		private FsStage		m_currentStage;
		private CFSComp		m_FsComp;
		private enum FsStage
		{
			FSS_IDLE				,
			FSS_INITIALIZE			,
			FSS_SETFILEPATH			,
			FSS_SETDRIVETYPE        ,
			FSS_STARTALLOCATION     ,
			FSS_GETPROGRESS1        ,
			FSS_CREATEIMAGE			,
			FSS_GETPROGRESS2		,
			FSS_TERMINATION			,
			FSS_ERROR				
		}
        /// <summary>
		/// ステータスの情報を編集します。
		/// </summary>
		/// <param name="msgStr">ステータスの状態部分にいれる文字列</param>
		/// <param name="fileName">ファイル名部に入れる文字列</param>
		/// <param name="perc">進捗率</param>
		protected override void SetStatus( string msgStr , string fileName , float perc )
		{
			StatusInfo si = new StatusInfo();

			si = GetDetailMsg( MuxStatusCode.MUX_M_COMPONENT_FS , msgStr , perc , fileName );

			// MsgType is not set here, so it keeps whatever value the status message already had.
			m_statusMsg.StatusNum	= si.StatusNum;
			m_statusMsg.pMsgStr		= si.ResultTemplate1;
			m_statusMsg.pMsgStr2	= si.ResultTemplate2;
			m_statusMsg.pFileName	= si.FileName;
			m_statusMsg.Perc		= si.Percentage;
		}
	}//class CCtrl_FSComp



}
