// Stand-in for the Geosophic leaderboards SDK: GeosophicSDK, GPCScoreResponse, GPCNicknameResponse.
// An in-memory leaderboard: the service is up, the nickname is GeosophicSDK.Nick, scores keep the best per board.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GPCScoreResponse
{
	bool _record;
	public GPCScoreResponse(bool record) { _record = record; }
	public bool isLastScoreHighscore() { return _record; }
}

public class GPCNicknameResponse
{
	string _nick;
	public GPCNicknameResponse(string nick) { _nick = nick; }
	public string getNickname() { return _nick; }
	public string getSuggestedNickname() { return _nick; }
	public bool isNicknameUpdated() { return true; }
}

/// <summary>
/// Each call raises its event before it returns, and every result reports done with a null error
/// message; the real SDK talks to a remote service, so its events come later and can report a
/// failure.
/// </summary>
public static class GeosophicSDK
{
	public delegate void GetStringDelegateEvent(bool done, string value, string errorMessage);
	public delegate void UpdateNicknameDelegateEvent(bool done, GPCNicknameResponse response, string errorMessage);
	public delegate void PostScoreDelegateEvent(bool done, GPCScoreResponse response, int leaderboardSchema, string errorMessage);

	public static event Action<bool> OnGeosophicServiceStatusGet;
	public static event GetStringDelegateEvent OnEndPlayerNicknameGet;
	public static event UpdateNicknameDelegateEvent OnEndNicknameUpdate;
	public static event PostScoreDelegateEvent OnEndScorePost;
	public static event Action OnLBViewClosed;

	public static string Nick = "jugador";
	static readonly Dictionary<int, int> _mejores = new Dictionary<int, int>();

	public static void isGeosophicServiceActive()
	{
		if (OnGeosophicServiceStatusGet != null) OnGeosophicServiceStatusGet(true);
	}

	public static void GetPlayerNickname()
	{
		if (OnEndPlayerNicknameGet != null) OnEndPlayerNicknameGet(true, Nick, null);
	}

	public static void UpdateNickname(string nickname)
	{
		Debug.Log("[Geosophic] UpdateNickname " + nickname);
		Nick = nickname;
		if (OnEndNicknameUpdate != null) OnEndNicknameUpdate(true, new GPCNicknameResponse(nickname), null);
	}

	public static void PostScore(int score, int leaderboardId)
	{
		Debug.Log("[Geosophic] PostScore " + score + " leaderboard " + leaderboardId);
		int mejor;
		bool record = !_mejores.TryGetValue(leaderboardId, out mejor) || score > mejor;
		if (record) _mejores[leaderboardId] = score;
		if (OnEndScorePost != null) OnEndScorePost(true, new GPCScoreResponse(record), leaderboardId, null);
	}

	public static void ShowLeaderboard(int leaderboardId)
	{
		int mejor;
		_mejores.TryGetValue(leaderboardId, out mejor);
		Debug.Log("[Geosophic] ShowLeaderboard " + leaderboardId + ": " + Nick + " " + mejor);
		if (OnLBViewClosed != null) OnLBViewClosed();
	}
}
