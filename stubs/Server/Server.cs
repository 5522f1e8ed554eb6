// Stands in for the game's web server (its REST API). Answers at once, keeps its data in memory
// (seeded from embedded JSON files) and fails every call while the device has no network.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static partial class Server
{
	static List<Question> s_Questions;
	static readonly List<QuestionAnswerAndVote> s_Answers = new List<QuestionAnswerAndVote>();

	static bool IsOffline
	{
		get { return Application.internetReachability == NetworkReachability.NotReachable; }
	}

	static T LoadSeed<T>(string resourceName)
	{
		using (Stream stream = typeof(Server).Assembly.GetManifestResourceStream(resourceName))
		using (StreamReader reader = new StreamReader(stream))
		{
			return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
		}
	}

	/// <summary>Seeded questions; special ones (Type other than Normal) carry their settings and suit every mode.</summary>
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
		Question question = IsOffline ? null : Questions.Find((q) => q.Id == answer.QuestionId);
		if (question == null)
		{
			onFinished(false);
			return;
		}
		s_Answers.Add(answer);
		if (answer.Answer) { question.YesCount++; question.Group.YesCount++; }
		else { question.NoCount++; question.Group.NoCount++; }
		onFinished(true);
	}

	/// <summary>A copy of the question (of its own type), the way a response would arrive.</summary>
	static Question Copy(Question question)
	{
		return (Question)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(question), question.GetType());
	}
}
