// Stands in for the game's web server (its REST API). Answers at once (the store endpoints on the next frame), fails
// every call while the device has no network, serves its questions from embedded seed JSON files and keeps what the game
// sends it (users, written questions, answers and votes) in the file server.json in the game's data folder
// (Application.persistentDataPath), read at the first call of an app session.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static partial class Server
{
	/// <summary>What the server keeps, as server.json holds it.</summary>
	class Kept
	{
		public List<string> Users = new List<string>();
		/// <summary>The questions users wrote; seeded from seed-users.json.</summary>
		public List<Question> WrittenQuestions;
		public List<QuestionAnswerAndVote> Answers = new List<QuestionAnswerAndVote>();
	}

	static Kept s_Kept;
	static List<Question> s_Questions;

	static bool IsOffline
	{
		get { return Application.internetReachability == NetworkReachability.NotReachable; }
	}

	static string KeptPath { get { return Path.Combine(Application.persistentDataPath, "server.json"); } }

	static Kept Data
	{
		get
		{
			if (s_Kept != null) return s_Kept;
			s_Kept = File.Exists(KeptPath) ? JsonConvert.DeserializeObject<Kept>(File.ReadAllText(KeptPath)) : new Kept();
			if (s_Kept.WrittenQuestions == null) s_Kept.WrittenQuestions = LoadSeed<UsersSeed>("seed-users.json").Questions;
			return s_Kept;
		}
	}

	static void Save()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(KeptPath, JsonConvert.SerializeObject(Data, Formatting.Indented));
	}

	/// <summary>A new app session (EngineHost.Reset): the next call reads server.json again.</summary>
	internal static void Reset() { s_Kept = null; s_Questions = null; }

	static T LoadSeed<T>(string resourceName)
	{
		using (Stream stream = typeof(Server).Assembly.GetManifestResourceStream(resourceName))
		using (StreamReader reader = new StreamReader(stream))
		{
			return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
		}
	}

	/// <summary>Seeded questions with the kept answers counted; special ones (Type other than Normal) carry their settings and suit every mode.</summary>
	static List<Question> Questions
	{
		get
		{
			if (s_Questions != null) return s_Questions;
			List<SpecialQuestion> specials = LoadSeed<List<SpecialQuestion>>("seed-questions.json");
			s_Questions = LoadSeed<List<Question>>("seed-questions.json");
			for (int i = 0; i < specials.Count; i++)
			{
				if (specials[i].Type != Question.QuestionType.Normal) s_Questions[i] = specials[i];
			}
			foreach (QuestionAnswerAndVote answer in Data.Answers) Count(answer);
			return s_Questions;
		}
	}

	/// <summary>The questions of a mode and the special questions.</summary>
	public static void getQuestions(string modeId, Action<bool, List<Question>> onFinished)
	{
		if (IsOffline)
		{
			onFinished(false, null);
			return;
		}
		List<Question> result = new List<Question>();
		foreach (Question question in Questions)
		{
			if (question.Type != Question.QuestionType.Normal || question.ModeIds.Contains(modeId))
			{
				result.Add(Copy(question));
			}
		}
		onFinished(true, result);
	}

	/// <summary>Keeps the answer with its vote and counts the answer for the question and its group.</summary>
	public static void submitAnswer(QuestionAnswerAndVote answer, Action<bool> onFinished)
	{
		if (IsOffline || !Count(answer))
		{
			onFinished(false);
			return;
		}
		Data.Answers.Add(answer);
		Save();
		onFinished(true);
	}

	/// <summary>Counts the answer for its question and the question's group; false for an unknown question.</summary>
	static bool Count(QuestionAnswerAndVote answer)
	{
		Question question = Questions.Find((q) => q.Id == answer.QuestionId);
		if (question == null) return false;
		if (answer.Answer) { question.YesCount++; question.Group.YesCount++; }
		else { question.NoCount++; question.Group.NoCount++; }
		return true;
	}

	/// <summary>A copy of the question (of its own type), the way a response would arrive.</summary>
	static Question Copy(Question question)
	{
		return (Question)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(question), question.GetType());
	}
}
