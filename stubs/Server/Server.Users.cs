// Stands in for the game server's user API (users, linked accounts, questions the users write),
// kept in memory; seed-users.json may hold questions of earlier users ("user-1" is the first made).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public static partial class Server
{
	class UsersSeed
	{
		public List<Question> Questions = new List<Question>();
	}

	static int s_UserCount;
	static readonly Dictionary<string, string> s_Accounts = new Dictionary<string, string>();
	static List<Question> s_WrittenQuestions;

	static List<Question> WrittenQuestions
	{
		get { return s_WrittenQuestions ?? (s_WrittenQuestions = LoadSeed<UsersSeed>("seed-users.json").Questions); }
	}

	public static void createUser(Action<bool, string> onFinished)
	{
		if (IsOffline) { onFinished(false, null); return; }
		onFinished(true, "user-" + (++s_UserCount));
	}

	/// <summary>Links the account to the current user.</summary>
	public static void connectAccount(User.LoginType type, string accountId, Action<bool> onFinished = null)
	{
		bool success = !IsOffline && !string.IsNullOrEmpty(accountId);
		if (success) s_Accounts[type + ":" + accountId] = UserHandler.CurrentUser.ID;
		if (onFinished != null) onFinished(success);
	}

	public static void submitQuestion(string userId, string gift, string curse, Action<bool, Question> onFinished)
	{
		if (IsOffline) { onFinished(false, null); return; }
		var question = new Question(gift, curse);
		question.Id = question.Group.Id = "uq-" + (WrittenQuestions.Count + 1);
		question.CreatedBy = userId;
		WrittenQuestions.Add(question);
		onFinished(true, Copy(question));
	}

	public static void getUserQuestions(string userId, Action<bool, List<Question>> onFinished)
	{
		if (IsOffline) { onFinished(false, null); return; }
		onFinished(true, WrittenQuestions.FindAll(q => q.CreatedBy == userId).ConvertAll(Copy));
	}

	static Question Copy(Question question)
	{
		return JsonConvert.DeserializeObject<Question>(JsonConvert.SerializeObject(question));
	}
}
