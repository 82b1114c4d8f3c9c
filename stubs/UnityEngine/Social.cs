// Stand-in for the platform sign-in and leaderboard service (Unity's Social API): signing in always succeeds; scores are only recorded. Not the real service.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public string userName { get { return authenticated ? "Player" : ""; } }
			public string id { get { return authenticated ? "1" : "0"; } }
			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback?.Invoke(true);
			}
		}

		static readonly LocalUser user = new LocalUser();

		// Every score reported, in order.
		public static readonly List<(long score, string board)> reportedScores = new List<(long score, string board)>();

		public static ILocalUser localUser { get { return user; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			reportedScores.Add((score, board));
			callback?.Invoke(user.authenticated);
		}

		public static void ShowLeaderboardUI() { }

		internal static void Clear()
		{
			user.authenticated = false;
			reportedScores.Clear();
		}
	}
}
