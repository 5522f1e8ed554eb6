/*
 * Serializable user record with answer statistics. Setting ID or Coins raises onUserChanged, while
 * the flags and the push token change without notice. Statistics counts yes and no answers and how
 * often each answer agreed with a strict majority in the question's group. It derives rounded
 * percentages and raises onStatsChanged after each answer. Both types also raise their events
 * after JSON deserialization whenever a handler is attached.
 */
using UnityEngine;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

public class User
{
	public delegate void OnUserChanged(User user);
	public enum LoginType
	{
		Facebook,
		Google,
		Instagram,
		Twitter,
	}
	
	public event OnUserChanged onUserChanged; // userChanged event
	
	bool m_HasCreatedQuestion;
	bool m_HasConnectedAccount;
	/// <summary>
	/// Equals and GetHashCode use this value, so two users that never had an ID assigned compare
	/// equal.
	/// </summary>
	string m_ID = "-";
	string m_PushToken;
	/// <summary>
	/// Coins is excluded from JSON, so this value is never saved with the user.
	/// </summary>
	int m_Coins = -1;
	Statistics m_Stats = new Statistics();
	
	public class Statistics : ACEObject
	{
		[JsonIgnore]
		public System.Action<Statistics> onStatsChanged;
		
		public Statistics ()
		{
			YesCount = 0;
			NoCount = 0;
			YesMajorityCount = 0;
			NoMajorityCount = 0;
		}
		
		[JsonProperty]
		public int YesCount
		{
			get;
			private set;
		}
		
		[JsonProperty]
		public int NoCount
		{
			get;
			private set;
		}
		
		[JsonProperty]
		public int YesMajorityCount
		{
			get;
			private set;
		}
		
		[JsonProperty]
		public int NoMajorityCount
		{
			get;
			private set;
		}
		
		[JsonIgnore]
		public int YesPercentage
		{
			get
			{
				var total = YesCount + NoCount;
				if (total == 0) return 0;
				// With 3 yes and 1 no answers this gives round(100 * 0.75) = 75; with no answers
				// it returns 0 instead of dividing by zero.
				return Mathf.RoundToInt(100 * (YesCount/(float)total));
			}
		}
		
		[JsonIgnore]
		public int NoPercentage
		{
			get
			{
				var total = YesCount + NoCount;
				if (total == 0) return 0;
				return Mathf.RoundToInt(100 * (NoCount/(float)total));
			}
		}
		
		[JsonIgnore]
		public int NormalityPercentage
		{
			get
			{
				var total = YesCount + NoCount;
				if (total == 0) return 0;
				// Share of answers that matched the group majority: 2 yes-majority plus 1
				// no-majority out of 4 answers gives 75.
				return Mathf.RoundToInt(100 * ((YesMajorityCount + NoMajorityCount)/(float)total));
			}
		}
		
		public void AddAnswer (Question question, bool answer)
		{
			YesCount += answer ? 1 : 0;
			NoCount += answer ? 0 : 1;
			
			var yes = question.Group.YesCount;
			var no = question.Group.NoCount;
			// A tie between the group's yes and no counts adds to neither majority count.
			YesMajorityCount += (answer && yes > no) ? 1 : 0;
			NoMajorityCount += (!answer && no > yes) ? 1 : 0;
			
			if (onStatsChanged != null)
			{
				onStatsChanged(this);
			}
		}
		
		[OnDeserialized]
		internal void OnDeserialized(StreamingContext context)
		{
			if (onStatsChanged != null)
			{
				onStatsChanged(this);
			}
		}
	}
	
	public User ()
	{
		
	}
	
	public User (string id)
	{
		ID = id;
	}
	
	[JsonProperty]
	public string ID
	{
		get { return m_ID; }
		set { 
			m_ID = value;
			UserChanged();
		}
	}
	
	[JsonIgnore]
	public int Coins
	{
		get { return m_Coins; }
		set { 
			m_Coins = value;
			UserChanged();
		}
	}
	
	[JsonProperty]
	public Statistics Stats
	{
		get { return m_Stats; }
		private set {
			m_Stats = value;
		}
	}
	
	[JsonProperty]
	public bool HasCreatedQuestionBefore
	{
		get { return m_HasCreatedQuestion; }
		set { 
			m_HasCreatedQuestion = value;
		}
	}
	
	[JsonProperty]
	public bool HasConnectedAccount
	{
		get { return m_HasConnectedAccount; }
		set { 
			m_HasConnectedAccount = value;
		}
	}
	
	[JsonProperty]
	public string PushToken
	{
		get { return m_PushToken; }
		set { 
			m_PushToken = value;
		}
	}
	
	void UserChanged ()
	{
		if (onUserChanged != null)
		{
			onUserChanged(this);
		}
	}
	
	#region System.Object
	public override bool Equals (object obj)
	{
		var user = obj as User;
		if (user == null)
		{
			return false;
		}
		// Equality is by ID alone, and a null ID makes this and GetHashCode throw.
		return ID.Equals(user.ID);
	}

	public override int GetHashCode ()
	{
		return ID.GetHashCode();
	}
	#endregion

	[OnDeserialized]
	internal void OnDeserialized (StreamingContext context)
	{
		if (onUserChanged != null)
		{
			onUserChanged(this);
		}
	}
}
