// Stand-in for the TalkingData Game Analytics SDK: keeps the session and account state in memory and sends nothing. Not the real SDK.
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class TalkingDataGA
{
	internal static bool IsSessionStarted;
	internal static string AppId;
	internal static string ChannelId;
	internal static string AccountId;
	internal static int SessionCount;

	/// <summary>A start while a session is already running is ignored.</summary>
	public static void OnStart(string appId, string channelId)
	{
		if (IsSessionStarted)
		{
			return;
		}
		IsSessionStarted = true;
		AppId = appId;
		ChannelId = channelId;
		SessionCount++;
	}

	public static void OnEnd()
	{
		IsSessionStarted = false;
	}

	/// <summary>The same device always gets the same id: a hex digest of the device identifier.</summary>
	public static string GetDeviceId()
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier ?? ""));
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	internal static void Reset()
	{
		IsSessionStarted = false;
		AppId = null;
		ChannelId = null;
		AccountId = null;
		SessionCount = 0;
	}
}

public class TDGAAccount
{
	private TDGAAccount()
	{
	}

	/// <summary>Makes accountId the current account.</summary>
	public static TDGAAccount SetAccount(string accountId)
	{
		TalkingDataGA.AccountId = accountId;
		return new TDGAAccount();
	}
}
