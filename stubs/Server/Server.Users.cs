// Stands in for the game server's user API (users, linked accounts, questions the users write),
// kept in memory; seed-users.json may hold questions of earlier users ("user-1" is the first made).
using System;
using System.Collections.Generic;

public static partial class Server
{
	class UsersSeed
	{
		public List<Question> Questions = new List<Question>();
	}

	static int s_UserCount;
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

	/// <summary>Links the account to the current user (nothing reads the link back, so none is kept).</summary>
	public static void connectAccount(User.LoginType type, string accountId, Action<bool> onFinished)
	{
		onFinished(!IsOffline && !string.IsNullOrEmpty(accountId));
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
}
