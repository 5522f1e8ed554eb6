/*
 * Models a yes/no question with its own vote counts and the counts of its QuestionGroup, and
 * derives percentages and majority flags for both. The Group-suffixed properties forward to Group,
 * so Group must be non-null when they are read. The two-argument constructor creates an empty
 * group; the parameterless one leaves Group null. GetModes narrows the modes in LocalDB to those
 * whose ids appear in ModeIds.
 */
using UnityEngine;
using System.Collections.Generic;

public class Question : PersistableString
{
    public Question.QuestionType Type;

    public Question(string gift, string curse)
    {
        // Id stays null until it is assigned. Equals and GetHashCode call methods on Id, so it
        // must be set before the question is compared or hashed.
        Id = null;
        Gift = gift;
        Curse = curse;
        Group = new QuestionGroup();
        ModeIds = new List<string>();
    }

	public Question()
	{
	}

	public string Gift { get; set; }
	public string Curse { get; set; }
	public string CreatedBy { get; set; }
	public int YesCount { get; set; }

	public int YesCountGroup
	{
		get
		{
            return Group.YesCount;
		}
	}

	public int NoCount { get; set; }

	public int NoCountGroup
	{
		get
		{
            return Group.NoCount;
		}
	}

    public bool IsApproved { get; set; }
    public string Extra { get; set; }
    public int YesReward { get; set; }
    public int NoReward { get; set; }
    public QuestionGroup Group { get; set; }
    public List<string> ModeIds { get; set; }
    public string Uid { get; set; }

	public int YesPercentage
	{
		get
		{
			int total = YesCount + NoCount;
			
			if (total == 0)
			{
				return 0;
			}
			
			// For example, 3 yes and 1 no give 100 * 3 / 4 = 75. The zero check above keeps a
			// question with no votes from dividing by zero.
			return Mathf.RoundToInt(100f * ((float)this.YesCount / total));
		}
	}
	
	public int YesPercentageGroup
	{
		get
		{
            return Group.YesPercentage;
		}
	}

	public int NoPercentage
	{
		get
		{
			int total = YesCount + NoCount;
			
			if (total == 0)
			{
				return 0;
			}
			
			return Mathf.RoundToInt(100f * ((float)this.NoCount / total));
		}
	}

	public int NoPercentageGroup
	{
		get
		{
            return Group.NoPercentage;
		}
	}

	/// <summary>
	/// Returns the percentage of who's giving the majority answer.
	/// isMajorityYes == false ? no percentage : yes percentage;
	/// </summary>
	public int MajorityPercentage
	{
		get
		{
			// Ties count as no. With 5 yes and 5 no, IsMajorityYes is false, so this returns
			// NoPercentage, which is 50.
			return this.IsMajorityYes ? this.YesPercentage : this.NoPercentage;
		}
	}

	public int MajorityPercentageGroup
	{
		get
		{
            return Group.MajorityPercentage;
		}
	}

	public bool IsMajorityYes
	{
		get
		{
			return YesCount > NoCount;
		}
	}

	public bool IsMajorityYesGroup
	{
		get
		{
            return Group.IsMajorityYes;
		}
	}

	public List<BuyableMode> GetModes()
	{
		// The LocalDB list is copied first, so RemoveAll drops non-matching modes from the copy
		// only. The result keeps LocalDB order, and an id in ModeIds with no matching mode adds
		// nothing.
		List<BuyableMode> modes = new List<BuyableMode>(ACEMonoSingleton<LocalDB>.Instance.Modes);
		
		modes.RemoveAll((mode)=>
		                	{
			return !this.ModeIds.Contains(mode.Id);
		});
		
		return modes;
	}

    /// <summary>
    /// Holds a group's vote totals, with the same percentage and majority rules as the question's
    /// own counts.
    /// </summary>
    public class QuestionGroup
    {
        public QuestionGroup()
        {
        }

        public string Id { get; set; }

        public int YesCount
        {
            get;
            set;
        }

        public int NoCount
        {
            get;
            set;
        }

        public List<string> Localisations { get; set; }

        public int YesPercentage
        {
            get
            {
                // Returns 0 when there are no votes at all, which avoids dividing by zero below.
                if (YesCount == 0 && NoCount == 0)
                {
                    return 0;
                }

                return Mathf.RoundToInt(100f * ((float)YesCount / (YesCount + NoCount)));
            }
        }

        public int NoPercentage
        {
            get
            {
                if (YesCount == 0 && NoCount == 0)
                {
                    return 0;
                }

                return Mathf.RoundToInt(100f * ((float)NoCount / (YesCount + NoCount)));
            }
        }

        /// <summary>
        /// Returns the percentage of who's giving the majority answer.
        /// isMajorityYes == false ? no percentage : yes percentage;
        /// </summary>
        public int MajorityPercentage
        {
            get
            {
                return this.IsMajorityYes ? this.YesPercentage : this.NoPercentage;
            }
        }

        public bool IsMajorityYes
        {
            get
            {
                return YesCount > NoCount;
            }
        }
    }


    /// <summary>
    /// Values 0 to 8 equal the integer constants in the QuestionType class. None and GotoLink have
    /// no constant there.
    /// </summary>
    public enum QuestionType
    {
        None = -1,
        Normal = 0,
        RateApp = 1,
        AdInterstitial = 2,
        AdVideo = 3,
        GotoShop = 4,
        WriteQuestion = 5,
        DiscountShop = 6,
        InviteFriends = 7,
        BuyCoinPack = 8,
        GotoLink = 9,
    }
}
