// Stands in for the game server's user API (users, linked accounts, questions the users write), kept with the rest of
// the server's data in server.json (Server.cs); seed-users.json holds questions of earlier users.
using System;
using System.Collections.Generic;

public static partial class Server
{
	class UsersSeed
	{
		public List<Question> Questions = new List<Question>();
	}

	/// <summary>A new user, with an id that no kept user and no writer of a kept question has.</summary>
	public static void createUser(Action<bool, string> onFinished)
	{
		if (IsOffline) { onFinished(false, null); return; }
		int n = Data.Users.Count;
		string id;
		do id = "user-" + (++n); while (Data.Users.Contains(id) || Data.WrittenQuestions.Exists(q => q.CreatedBy == id));
		Data.Users.Add(id);
		Save();
		onFinished(true, id);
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
		question.Id = question.Group.Id = "uq-" + (Data.WrittenQuestions.Count + 1);
		question.CreatedBy = userId;
		Data.WrittenQuestions.Add(question);
		Save();
		onFinished(true, Copy(question));
	}

	public static void getUserQuestions(string userId, Action<bool, List<Question>> onFinished)
	{
		if (IsOffline) { onFinished(false, null); return; }
		onFinished(true, Data.WrittenQuestions.FindAll(q => q.CreatedBy == userId).ConvertAll(Copy));
	}
}
