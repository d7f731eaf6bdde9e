/*
 * Forwards game analytics events to GA_Wrapper through three static facades, one each for design,
 * progression and resource events. The public overloads only fill in defaults. Each facade that
 * has optional data sends it through one private method, which uses a nullable parameter to choose
 * between the wrapper call that carries a value or score and the one that does not. Resource
 * events have no optional part, so they go straight through.
 */
using GameAnalyticsSDK.Wrapper;

namespace GameAnalyticsSDK.Events
{
	static public class GA_Design
	{
		static public void NewEvent (string eventName, float eventValue)
		{
			CreateNewEvent (eventName, eventValue);
		}

		static public void NewEvent (string eventName)
		{
			CreateNewEvent (eventName, null);
		}

		/// <summary>
		/// A null eventValue selects the wrapper overload without a value. For example,
		/// NewEvent("x") passes null and calls AddDesignEvent("x"), while NewEvent("x", 0f) still
		/// sends the value 0.
		/// </summary>
		static private void CreateNewEvent (string eventName, float? eventValue)
		{
			if (eventValue.HasValue)
			{
				GA_Wrapper.AddDesignEvent(eventName, eventValue.Value);
			}
			else
			{
				GA_Wrapper.AddDesignEvent(eventName);
			}
		}		
	}
	
    static public class GA_Progression
    {
        static public void NewEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            CreateEvent(progressionStatus, progression01, null, null, null);
        }

        static public void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null);
        }

        static public void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null);
        }
		
        static public void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            CreateEvent(progressionStatus, progression01, null, null, score);
        }

        static public void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score);
        }

        static public void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score);
        }

        /// <summary>
        /// Unused progression tiers are passed on as null. Only HasValue is checked, so a score of
        /// 0 counts as present and goes to AddProgressionEventWithScore.
        /// </summary>
        static private void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score)
        {
            if (score.HasValue)
            {
                GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value);
            }
            else
            {
                GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03);
            }
        }
    }
	
	static public class GA_Resource
	{
		static public void NewEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			GA_Wrapper.AddResourceEvent(flowType, currency, amount, itemType, itemId);
		}
	}
	
}
