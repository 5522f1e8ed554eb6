/// <summary>
/// One answer with its vote, as it is sent to the server.
/// </summary>
public class QuestionAnswerAndVote
{
	public enum VoteType
	{
		None = 0,
		UpVote = 1,
		DownVote = 2,
	}

	public string QuestionId;
	public bool Answer;
	public VoteType Vote;
}
