/*
 * Defines the data containers that describe a BD-Video muxing project, plus a small shared wait
 * helper. ProjectDefinitionData is the root: it holds an information block (title, creator,
 * manufacturer, drive type), a set of XML descriptor file paths, and a Transaction that groups
 * TS-processing, DB-allocation and file-system settings. The stream classes derive from
 * MuxBase.CodingInfo and hold codec parameters: one video branch split into MPEG-2, AVC and VC-1,
 * and one audio branch split into LPCM, AC3 and DTS. Apart from the TS_process constructor and
 * Sleep, every member is a public field with no validation, so each value holds whatever the
 * caller assigns. Module1 sits in the MuxCtrl namespace, and the data classes sit in
 * MuxParamReader.
 */
using System.IO;
using System.Windows.Forms;

namespace MuxParamReader
{
    /// <summary>プロジェクトオブジェクト</summary>
    class Information_Block
    {
        /// <summary>プロジェクト名</summary>
        /// <remarks>BD-Video用 DB.INFOブロック1 title_name</remarks>
        public string projectName;

        /// <summary>作成者</summary>
        /// <remarks>BD-Video用 DB.INFOブロック1 creator</remarks>
        public string author;

        /// <summary>製造者</summary>
        /// <remarks>BD-Video用 DB.INFOブロック1 manufacturer_info</remarks>
        public string manufacturer;

        /// <summary>作成ドライブ</summary>
        /// <remarks>DriveType.FileSystem:ファイルシステムドライブ / DriveType.VideoCD:VideoCDドライブ / DriveType.HardDisk:HDDドライブ</remarks>
        public MuxBase.MuxDriveType driveType;
    }

    /// <summary>Xmlファイルオブジェクト</summary>
    class Xml_List
    {
        /// <summary>MovieDataBase用</summary>
        /// <remarks>pTranscodePram.indexTableFile | pTranscodePram.movieObjectFile | pTranscodePram.clip_*.clipInformationFile | DB.CONTROL.FSRW | DB.CONTROL.FSTYPE==REAL.FS</remarks>
        /// <summary>IndexTable_Xmlファイル情報</summary>
        public string IndexTableFile;
        /// <summary>MovieObject_Xmlファイル情報</summary>
        public string MovieObjectFile;
        /// <summary>MoviePlayList_Xmlファイル情報</summary>
        public string MoviePlayListFile;

        /// <remarks>pTranscodePram.clip_*.clipInformationFile</remarks>
        /// <summary>CLIP_Xmlファイル情報</summary>
        public string CLIPDescriptorFile;

        /// <remarks>pTranscodePram.fileSystemDirectory | pTranscodePram.fileSystemDescriptionFile | DB.CONTROL.FSTYPE==REAL.FS</remarks>
        /// <summary>Xmlディレクトリ情報</summary>
        public string FSDescriptorFile;
    }

    /// <summary>m2tsファイルオブジェクト</summary>
    class M2TSList
    {
        /// <remarks>ALL_CLIP情報</remarks>
        public bool bAllM2TS;
        /// <remarks> DB-Allocateコンフィグ情報の定義:録画CLIP_IDの確認 / TS-TransCodeコンフィグ情報の定義:トランスコード元のCLIP_ID</remarks>
        public string[] CLIP_id;
    }

    /// <summary>TSファイル処理情報オブジェクト</summary>
    class TS_process
    {
        /// <summary>m2tsListオブジェクト(処理対象のCLIP)</summary>
        public M2TSList m2tsList;
        /// <summary>コピー制御情報</summary>
        public byte copyPermissionIndicator;
        /// <summary>auxiliary_data_log_file_flag</summary>
        public uint tsLogFlag;

        /// <summary>
        /// The constructor sets only tsLogFlag. The m2tsList reference stays null and
        /// copyPermissionIndicator stays 0 until a caller assigns them, so any code that reads
        /// m2tsList.CLIP_id must first check that m2tsList has been set.
        /// </summary>
        public TS_process()
        {
            // A uint field already defaults to 0, so the object's starting state matches what a
            // missing constructor would give. The assignment just states the starting log-flag
            // value in one visible place.
            tsLogFlag = 0;
        }
    }

    /// <summary>DB-Allocate必要情報オブジェクト</summary>
    class DB_Allocate_Process
    {
        /// <summary>
        /// DB_Allocate_Process has no constructor, so both Boolean flags start as false. The two
        /// directory strings start as null until they are filled in from the configuration.
        /// </summary>
        public bool Execute_process;
        /// <summary>
        /// This flag is independent of Execute_process. Nothing in this class makes one depend on
        /// the other, so callers decide how the two combine.
        /// </summary>
        public bool Execute_Allocate;

        /// <summary>DB中間ディレクトリ情報</summary>
        /// <remarks>Batch.ExecuteDBIntermediateDir</remarks>
        public string DB_Intermediatefile_dir;

        /// <summary>DB出力ディレクトリ情報</summary>
        /// <remarks>Batch.ExecuteDBOutputDir</remarks>
        public string DB_output_dir;
    }

    /// <summary>各処理情報オブジェクト</summary>
    class Transaction
    {
        /// <remarks>Stream-Allocateコンフィグ情報のtransaction.tsProcess</remarks>
        public TS_process tsProcess;
        /// <remarks>Stream-Allocateコンフィグ情報のtransaction.dbAllocateProcess</remarks>
        public DB_Allocate_Process db_Allocate_Process;

        /// <remarks>Stream-Allocateコンフィグ情報の定義:ファイルシステム作成の有効"|"mpls-Xmlの検出 / DB-Allocateコンフィグ情報の定義:ファイルシステム作成の有効</remarks>
        public bool fsProcess;
    }

    /// <summary>プロジェクトファイル情報</summary>
    /// <remarks>BD_Video用プロジェクトファイル作成情報</remarks>
    class ProjectDefinitionData
    {
        /// <remarks>BD-Video用 BD.INFO・BD-Video用 DB.INFOブロック1情報</remarks>
        public Information_Block information_block;
        /// <remarks>BD_Video用 project.xml情報</remarks>
        public Xml_List xmlList;
        /// <remarks>  BD-Allocation設定情報 コンフィグ情報</remarks>
        public Transaction transaction;
    }

    /// <summary>
    /// A caption service descriptor is reached through VideoInfo.pCaptionServiceDescriptor, next to
    /// the bCc_Flag field. Setting one does not set the other, so a VideoInfo can have bCc_Flag
    /// true with a null descriptor, or the reverse. The flag-like fields are bytes rather than
    /// bools, and 0xFF marks the enabled state according to their own comments.
    /// </summary>
    class CaptionServiceDescriptor
    {
        /// <summary>字幕表示言語</summary>
        public string Language;

        /// <summary>Closed Captionサービスのタイプ</summary>
        public byte CcType;

        /// <summary>Line21Dataフィールド識別子</summary>
        public byte Line21Field;

        /// <summary>Caption service 番号</summary>
        public byte CaptionServiceNo;

        /// <summary>易読性対応情報　0xFFh(ビットが"1")：易読対応</summary>
        public byte EasyReader;

        /// <summary>拡張可能アスペクト比を示す情報 0xFFh(ビットが"1")：拡張可能</summary>
        public byte WideAspectRatio;
    }

    /// <summary>
    /// An instance is held by VideoInfoAVC.pAVCVideoDescriptor. VideoInfoAVC also has its own
    /// Profile_idc and Level_idc fields, and these are separate storage from the ones here. Nothing
    /// in this code copies values between the two pairs, so a writer that updates one pair leaves
    /// the other unchanged.
    /// </summary>
    class AVCVideoDescriptor
    {
        /// <summary>profile_idc AVCビットに基づいて定義(Annex A参照)</summary>
        public byte Profile_idc;
        /// <summary>level_idc AVCビットに基づいて定義(Annex A参照)</summary>
        public byte Level_idc;
        /// <summary>constraint_set0_flagはAVCビットストリームが制限プロファイルに適合することを意味します</summary>
        public bool Constraint_set0_flag;
        /// <summary>constraint_set1_flagはAVCビットストリームが制限プロファイルに適合することを意味します</summary>
        public bool Constraint_set1_flag;
        /// <summary>constraint_set2_flagはAVCビットストリームが制限プロファイルに適合することを意味します</summary>
        public bool Constraint_set2_flag;
        /// <summary>AVC_compatible_flagsはisoIEC14496-15の一部分を示します.BD_Video Blu-ray Disc Formatではこれらの値をゼロにセットされます</summary>
        public byte AVC_compatible_flags;
        /// <summary>"AVC_still_present"はデジタル放送のプライベート情報で定義されています </summary>
        public bool AVC_still_present;
        /// <summary>"AVC_24_hour_picture_flag"は、AVCピクチャのDTSとPTS単位の最大値を示すフラグです</summary>
        public bool AVC_24_hour_picture_flag;
    };

    /// <summary>
    /// This descriptor is held by VideoInfoAVC.pAVCTimingAndHRDDescriptor. All fields are plain
    /// values with no range checks: the bools start false and the uints start 0. Any fixed value
    /// that the field comments require must therefore be assigned explicitly after construction,
    /// because the defaults do not supply it.
    /// </summary>
    class AVCTimingAndHRDDescriptor
    {
        /// <summary>HRDパラメータは、hrd_parameters又は有効なnal_hrd_parametersのいずれかとして現れ、このフィールドは常に「0」にセットされます</summary>
        public bool Hrd_management_valid_flag;
        /// <summary>"PTSとDTSの値の差"が1サイクルに対応するときに0x0</summary>
        public bool Picture_and_timing_info_preset;
        /// <summary>当short fieldはSPS内のPicture order countを確定するために使用するフラグで、このフィールドは，常に「0」にセットされます</summary>
        public bool _90kHz_flag;
        /// <summary>"_90kHz_flag"の97ビット</summary>
        public uint _N;
        /// <summary>"_90kHz_flag"の98ビット</summary>
        public uint _K;
        /// <summary>num_units_in_tickはτの周波数(=90kHzClock)ですフィールドは常に「1」にセットされフィールドは変更されません</summary>
        public uint Num_units_in_tick;
        /// <summary>"num_units_in_tick"で与えられた単位で、これはAVC情報内のタイミング情報がAVC Picture tableとビットストリームから一貫性がある場合、これは常に「1」にセットされます</summary>
        public bool Fixed_frame_rate_flag;
        /// <summary>当short fieldはSPS内のPicture order countを確定するために使用するフラグで、このフィールドは，常に「0」にセットされます</summary>
        public bool Temporal_poc_flag;
        /// <summary>このフィールドは、将来的なAVCのドキュメントのために予約され、そのフィールドは常に「1」にセットされています </summary>
        public bool Picture_to_display_conversion_flag;
    };

    /// <summary>
    /// This descriptor is held by VideoInfoAVC.pMVCExtensionDescriptor. Every field defaults to 0.
    /// The two reserved bytes that their comments say should be 0x1 are not set by any constructor,
    /// so the creator has to assign them.
    /// </summary>
    class MVCExtensionDescriptor
    {
        /// <summary>MVCビデオサブビットストリーム内のSVCエクステンションNALユニットの平均ビット。0x0すなわち予約され0x0に設定する</summary>
        public uint average_bit_rate;
        /// <summary>MVCビデオサブビットストリーム内のSVCエクステンションNALユニットの最大ビット。0x0すなわち予約され0x0に設定する</summary>
        public uint maximum_bit_rate;
        /// <summary>MVCビデオサブビットストリーム内のビューコンポーネントサブセットをビットストリームを発信するためのorder_idxフィールドの値を持つ最小。0x0すなわち予約され0x0に設定する</summary>
        public uint view_order_index_min;
        /// <summary>MVCビデオサブビットストリーム内のビューコンポーネントサブセットをビットストリームを発信するためのorder_idxフィールドの値を持つ最大</summary>
        public uint view_order_index_max;
        /// <summary>MVCビデオサブビットストリーム内のVCLNALユニットを規定するMVCエクステンションヘッダの、temporal_idフィールドのビット。0x0に設定する</summary>
        public byte temporal_id_start;
        /// <summary>MVCビデオサブビットストリーム内のVCLNALユニットを規定するMVCエクステンションヘッダの、temporal_idフィールドの最大のビット。0x0に設定する</summary>
        public byte temporal_id_end;
        /// <summary>予約ビット。0x1を設定して下さい。</summary>
        public byte no_sei_nal_unit_present;
        /// <summary>予約ビット。0x1を設定して下さい。</summary>
        public byte no_prefix_nal_unit_present;
    }

    /// <summary>ビデオ圧縮情報オブジェクト</summary>
    class VideoInfo : MuxBase.CodingInfo
    {
        /// <summary>ビデオフォーマット</summary>
        public byte VideoFormat;
        /// <summary>ビデオフレーム周波数</summary>
        public byte FrameRate;
        /// <summary>ビデオアスペクト比</summary>
        public byte AspectRatio;
        /// <summary>ビデオ字幕使用フラグ</summary>
        public bool bCc_Flag;
        /// <summary>字幕設定</summary>
        public CaptionServiceDescriptor pCaptionServiceDescriptor;
    }

    /// <summary>ビデオ圧縮情報オブジェクト(MPEG2)</summary>
    class VideoInfoMpeg2 : VideoInfo
    {
        /// <summary>ビデオプロフィール&レベル</summary>
        public byte ProfileAndLevel;
    }

    /// <summary>ビデオ圧縮情報オブジェクト(AVC)</summary>
    /// <remarks>ビデオ圧縮情報(AVC)オブジェクトを設定するには、AVCVideoDescriptor、AVCTimingAndHRDDescriptor、MVCExtensionDescriptorオブジェクトを設定しなくてはならない</remarks>
    class VideoInfoAVC : VideoInfo
    {
        /// <summary>AVCストリームのProfile</summary>
        public byte Profile_idc;
        /// <summary>AVCストリームのLevel</summary>
        public byte Level_idc;
        /// <summary>フレームMBsフラグ</summary>
        public bool bFrame_mbs_only_flag;
        /// <summary>GOPのタイプ</summary>
        public bool bLong_GOP;
        /// <summary>AVC video descriptorオブジェクト</summary>
        public AVCVideoDescriptor pAVCVideoDescriptor;
        /// <summary>AVC timing and hrd descriptorオブジェクト</summary>
        public AVCTimingAndHRDDescriptor pAVCTimingAndHRDDescriptor;
        /// <summary>MVC extension descriptorオブジェクト</summary>
        public MVCExtensionDescriptor pMVCExtensionDescriptor;
    }

    /// <summary>ビデオ圧縮情報オブジェクト(VC1)</summary>
    class VideoInfoVC1 : VideoInfo
    {
        /// <summary>ビデオプロフィール</summary>
        public byte Profile;
        /// <summary>ビデオレベル</summary>
        public byte Level;
        /// <summary>ビデオGOP</summary>
        public byte Long_EPS;
    }

    /// <summary>オーデオ圧縮情報オブジェクト</summary>
    class AudioInfo : MuxBase.CodingInfo
    {
        /// <summary>オーデオ・プレゼンテーション・タイプ</summary>
        public byte audio_presentation_type;
        /// <summary>オーデオサンプリング周波数</summary>
        public byte sampling_frequency;
        /// <summary>オーデオ言語コード</summary>
        public string audio_language_code;
    }

    /// <summary>オーデオ圧縮情報オブジェクト(LPCM)</summary>
    class AudioInfoLPCM : AudioInfo
    {
        /// <summary>オーデオチャネルマッピング</summary>
        public byte channel_assignment;
        /// <summary>
        /// The new keyword hides the inherited string audio_language_code with a separate byte
        /// field, so an AudioInfoLPCM carries two distinct values. Code holding the object as
        /// AudioInfo reads and writes the base string. Code holding it as AudioInfoLPCM reads and
        /// writes this byte. For example, setting ((AudioInfo)x).audio_language_code = "jpn" leaves
        /// x.audio_language_code as 0. AudioInfoAC3 hides the base field the same way with a new
        /// string, so the same split between reference types applies there.
        /// </summary>
        public new byte audio_language_code;
        /// <summary>オーデオビット/サンプル</summary>
        public byte bits_per_sample;
    }

    /// <summary>オーデオ圧縮情報オブジェクト(AC3)</summary>
    class AudioInfoAC3 : AudioInfo
    {
        /// <summary>オーデオストリーム・タイプ</summary>
        public TS_Wapper.AddEsPramAC3Audio.Ac3StreamType ac3Type;
        /// <summary>言語コード</summary>
        /// <remarks>フォーマットは３バイトのASCIIです</remarks>
        public new string audio_language_code;
        /// <summary>サンプリング周波数</summary>
        public byte sample_rate_code;
        /// <summary>ビットストリーム識別子</summary>
        public byte bsid;
        /// <summary>ビットレート</summary>
        public byte bit_rate_code;
        /// <summary>dsurmod</summary>
        public byte dsurmod;
        /// <summary>bsmod</summary>
        public byte bsmod;
        /// <summary>ビットストリームモード</summary>
        public byte full_svc;
        /// <summary>オーディオのコーディングモード</summary>
        public byte acmod;
        /// <summary>
        /// langcod and langcod2 are plain bytes with no rules in this class, and they default to 0.
        /// They are stored separately from both the hidden string audio_language_code and the base
        /// AudioInfo field.
        /// </summary>
        public byte langcod;
        /// <summary>
        /// This field is independent of langcod; this class does not make either one depend on the
        /// other.
        /// </summary>
        public byte langcod2;
        /// <summary>MLPサンプリング周波数情報</summary>
        public TS_Wapper.AddEsPramAC3Audio.MlpSamplingRate mlpSampleingRate;
    }

    /// <summary>オーデオ圧縮情報オブジェクト(DTS)</summary>
    class AudioInfoDTS : AudioInfo
    {
        /// <summary>オーデオストリーム・タイプ</summary>
        public TS_Wapper.AddEsPramDTSAudio.DtsStreamType dtsType;
    }

    /// <summary>
    /// This class adds no members, so an instance carries only what MuxBase.CodingInfo defines. Its
    /// type alone is what distinguishes it from CodingInfoGSInteractive, VideoInfo and AudioInfo
    /// when stream lists are inspected.
    /// </summary>
    class CodingInfoGSPresentation : MuxBase.CodingInfo
    {
    }

    /// <summary>
    /// Like CodingInfoGSPresentation, this class is an empty subclass whose only distinguishing
    /// trait is its type.
    /// </summary>
    class CodingInfoGSInteractive : MuxBase.CodingInfo
    {
    }

}

namespace MuxCtrl
{
    /// <summary>共通処理</summary>
    static class Module1
    {
        /// <summary>指定時間待つ</summary>
        public static void Sleep(int millisecondsTimeout)
        {
            // Thread.Sleep blocks the calling thread for the given number of milliseconds. A value
            // of 0 only yields the rest of the time slice, -1 (Timeout.Infinite) blocks
            // indefinitely, and any other negative value throws ArgumentOutOfRangeException. If
            // this is called on a Windows Forms UI thread, the window stops processing messages
            // for the whole wait.
            System.Threading.Thread.Sleep(millisecondsTimeout);
        }
    }
}
