/*
 * Loads the sample's project.xml with CParamReader and checks what it builds: clip groups,
 * pairings between views, counts, recording rates and a DB parameter. It then edits one value at a
 * time in the sample files and checks that LoadXml throws a MuxApplicationException carrying the
 * matching status code.
 */
using System.Collections;
using System.IO;
using MuxBase;
using MuxCommon;
using MuxParamReader;
using Xunit;

namespace MUX_DotNet.Tests
{
	public class ReaderTests
	{
		static CParamReader Load()
		{
			CParamReader reader = new CParamReader(w => 0);
			reader.LoadXml("project.xml");
			return reader;
		}

		static void Edit(string file, string from, string to)
		{
			string text = File.ReadAllText(file);
			// Asserting the text is present first stops a changed sample from turning the edit
			// into a no-op, which would leave the test checking an unedited file.
			Assert.Contains(from, text);
			File.WriteAllText(file, text.Replace(from, to));
		}

		[Fact]
		public void LoadXml_Sample_GivesClipsGroupsAndCounts()
		{
			Sample.Copy();
			CParamReader reader = Load();

			// 00001+00002 seamless (cc 5) in one group; 00003 (base view) and 00004 (dependent, SubPath only) alone
			ArrayList groups = reader.GetM2TSCreateGroup();
			Assert.Equal(3, groups.Count);
			CreateGroup seamless = (CreateGroup)groups[0];
			Assert.Equal(new[] { "00001", "00002" }, seamless.pClipFileName.ToArray());
			Assert.Equal(MuxConnectionMode.SP_ROUND_DIV_BODY, seamless.SeamlessConnection);
			Assert.Equal(new[] { "00003" }, ((CreateGroup)groups[1]).pClipFileName.ToArray());
			Assert.Equal(new[] { "00004" }, ((CreateGroup)groups[2]).pClipFileName.ToArray());
			((CreateGroup)groups[0]).pClipFileName.Clear();
			Assert.Equal(2, ((CreateGroup)reader.GetM2TSCreateGroup()[0]).pClipFileName.Count);

			DbInformation_SeenFromClip baseView = reader.StrToSeenFromClip("00003");
			DbInformation_SeenFromClip depView = reader.StrToSeenFromClip("00004");
			Assert.Equal(MVC_Type.IR06_TYPE_MASTER_VALUE, baseView.MyClipType);
			Assert.Equal(MuxAppType.MxAppTyp_3Dsv, baseView.application_type);
			// Assert.Same: each view's PairClip holds the other view's own object, and the link
			// runs both ways.
			Assert.Same(depView, baseView.PairClip[0]);
			Assert.Same(baseView, depView.PairClip[0]);
			Assert.Equal(MVC_Type.IR06_TYPE_NONE, reader.StrToSeenFromClip("00001").MyClipType);

			uint seq = 0, es1 = 0, es4 = 0;
			reader.GetCount_Sequence("00001", ref seq);
			reader.GetCount_ES("00001", 0, ref es1);
			reader.GetCount_ES("00004", 0, ref es4);
			Assert.Equal(1u, seq);
			Assert.Equal(2u, es1);
			Assert.Equal(1u, es4);
			Assert.Equal(6000000u, reader.GetRecordingRate("00001"));	// 0 -> table by application_type
			// 48000000 is 00002's rate in clip.xml; the connection-condition test relies on this
			// to pick 00002's application_type.
			Assert.Equal(48000000u, reader.GetRecordingRate("00002"));

			// the dependent view's stream PID is 16 bits (4114 = 0x1012)
			Dependent_view_video_stream dep = reader.CreateDBParameter().mplsList[1].ExtensionData.data_block[0].STN_table_SS.DepVideoStream[0];
			Assert.Equal(4114, dep.ref_to_stream_PID_of_subClip);
		}

		/// <summary>
		/// Each row makes one edit in one sample file and names the status code that LoadXml must
		/// throw with.
		/// </summary>
		[Theory]
		[InlineData("clip.xml", "FileName=\"00002\"", "FileName=\"00001\"", MuxStatusCode.MuxErr_ParseDuplicateCLPIName)]
		[InlineData("clip.xml", "<application_type>1<", "<application_type>10<", MuxStatusCode.MuxErr_ParseInvalidCLPIName)]
		[InlineData("mpls.xml", "<number_of_SubPlayItems>1<", "<number_of_SubPlayItems>2<", MuxStatusCode.ERR_MPLS_INVALID_VALUE)]
		[InlineData("project.xml", "<ProjectName>Sample</ProjectName>", "<Title>Sample</Title>", MuxStatusCode.MUXERR_PARAM_READER_VALIDATION_ERROR)]
		public void LoadXml_BrokenSample_ThrowsItsCode(string file, string from, string to, MuxStatusCode code)
		{
			Sample.Copy();
			Edit(file, from, to);
			MuxApplicationException e = Assert.Throws<MuxApplicationException>(() => Load());
			Assert.Equal(code, e.Status.StatusNum);
		}

		[Fact]
		public void LoadXml_ConnectionCondition6ToInterleavedClip_NamesTheClip()
		{
			Sample.Copy();
			Edit("mpls.xml", "<connection_condition>5<", "<connection_condition>6<");
			// The match includes the 48000000 rate that follows, so only 00002's application_type
			// changes and 00001's stays as it was.
			Edit("clip.xml", "<application_type>1</application_type>\n      <TS_recording_rate>48000000", "<application_type>9</application_type>\n      <TS_recording_rate>48000000");
			MuxApplicationException e = Assert.Throws<MuxApplicationException>(() => Load());
			Assert.Equal(MuxStatusCode.MUXERR_PARAM_READER_CONNECTION_CONDITION, e.Status.StatusNum);
			// ResultTemplate2 names the clip that broke the condition.
			Assert.Equal("00002", e.Status.ResultTemplate2);
		}
	}
}
