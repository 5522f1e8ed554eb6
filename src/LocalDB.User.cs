/// <summary>The questions the user wrote, kept as the server last sent them.</summary>
public partial class LocalDB
{
	readonly ObservableList<Question> m_UserQuestions = new ObservableList<Question>();

	public ObservableList<Question> UserQuestions { get { return m_UserQuestions; } }

	/// <summary>
	/// The whole list is replaced with the server's answer for the current user, and Changed is
	/// raised once; a failed request leaves the old list and raises nothing.
	/// </summary>
	public void RefreshUserQuestions()
	{
		Server.getUserQuestions(UserHandler.CurrentUser.ID, (success, questions) =>
		{
			if (!success) return;
			m_UserQuestions.Clear();
			m_UserQuestions.AddRange(questions);
			m_UserQuestions.Changed();
		});
	}

	/// <summary>
	/// Only a successful submit marks the user as a question author and appends the returned
	/// question.
	/// </summary>
	public void SubmitQuestion(string gift, string curse)
	{
		Server.submitQuestion(UserHandler.CurrentUser.ID, gift, curse, (success, question) =>
		{
			if (!success) return;
			UserHandler.CurrentUser.HasCreatedQuestionBefore = true;
			m_UserQuestions.Add(question);
			m_UserQuestions.Changed();
		});
	}
}
