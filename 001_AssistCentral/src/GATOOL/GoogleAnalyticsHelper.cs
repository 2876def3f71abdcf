/*
 * Defines the enumerations for analytics reporting: error codes, OS and bitness tags, streaming
 * and upload platforms, video and audio sources, scene and entrance modes, session markers, hit
 * types and event types. Every member has an explicit value, so reordering members leaves their
 * numbers unchanged.
 */
using System;
using System.Net.NetworkInformation;
using System.Management;
using System.Windows.Forms;

namespace GATOOL
{
	internal enum eGAErrorType
	{
		/// <summary>
		/// Success is zero and every failure code is negative, so a less-than-zero check catches
		/// all failures.
		/// </summary>
		SUCCESS = 0,
		NULL_INPUT_VALUE = -1,
		WRONG_INPUT_VALUE = -2,
		ClEAN_OR_INIT_FAIL = -3,
		CURL_CONNECT_FAIL = -4,
		SEND_CURL_FAIL = -5,
	}

	public enum eOS_Type
	{
		Unknown = 0,
		WindowsVista = 60,
		Windows7 = 61,
		Windows8 = 62,
		Windows81 = 63,
		Windows10 = 100
	}

	public enum eOS_x86x64
	{
		Unknown = 0,
		x86 = 86,
		x64 = 64
	}

	public enum eStreamPlatform
	{
		NULL = -1,
		FACEBOOK = 0,
		TWITCH = 1,
		YOUTUBE = 2,
		SMASHCAST = 3,
		NICONICO = 4,
		USTREAM = 5,
		RTMP = 6,
		UNKNOW = 7,
		LIVEHOUSEIN = 8,
		MIXER = 9,
		DOUYU = 10,
	}

	public enum eHitType
	{
		PAGEVIEW = 0,
		SCREENVIEW = 1,
		EVENT = 2,
		TRANSCATION = 3,
		ITEM = 4,
		SOCIAL = 5,
		EXCEPTION = 6,
		TIMING = 7
	}

	internal enum eUploadPlatform
	{
		UPLOAD_FACEBOOK = 0,
		UPLOAD_YOUTUBE = 1,
		UPLOAD_TWITTER = 1
	}

	public enum eSourceSetting
	{
		/// <summary>
		/// The default value of this enum is OtherSource (0), not UnknowSource (-1), and the same
		/// holds for the audio, scene and entrance-mode enums.
		/// </summary>
		UnknowSource = -1,
		OtherSource = 0,
		HDMI = 1,
		Component = 2,
		DSub = 3,
		Composite = 4,
		SVideo = 5
	}

	public enum eAudioSourceSetting
	{
		UnknownSource = -1,
		OtherAudioSource = 0,
		HDMI_AUDIO = 1,
		LR_CHANNEL = 2,
		HDMI_MIC = 3,
		HDMI_AUX = 4,
		STEREO_MIC = 5,
		STEREO_AUX = 6
	}

	public enum eSceneType
	{
		UnknowScene = -1,
		OtherScene = 0,
		CurrentPC = 1,
		OtherPC = 2,
		Console = 3
	}

	public enum eSessionStartEnd
	{
		/// <summary>
		/// SessionEnd is 0, so a default value reads as session end.
		/// </summary>
		SessionEnd = 0,
		SessionStart = 1
	}

	public enum eEntranceMode
	{
		UnknowEntranceMode = -1,
		OtherEntranceMode = 0,
		Beginner = 1,
		Expert = 2
	}

	public enum eEventType
	{
		START_STREAM = 0,
		START_RECORD = 1,
		VIDEO_SOURCE_SETTING = 2,
		AUDIO_SOURCE_SETTING = 3,
		SCENE_TYPE = 4,
		ENTRANCE_MODE = 5,
		START_TIMESHIFT = 6,
		START_LIVEEDITING = 7,
		LIVE_EDITING_COUNT = 8,
		RECORD_COUNT = 9,
		STREAM_COUNT = 10,
		FILE_MANAGEMENT = 11,
		SIMPLY_MODE_COUNT = 12,
		START_UPLOAD = 13,
		NEWS_COUNT = 14,
	}

}
