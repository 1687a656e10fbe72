/*
 * Time-limited crystal savings offer. After StartNew opens a window of DURATION seconds, each
 * TakeCrystals call adds a random 3, 4 or 5 crystals, capped at MAX_CRYSTAL_COUNT. CanBuyCrystals
 * turns true from MIN_CRYSTAL_COUNT. A new window opens only for players at MIN_USER_LEVEL or
 * above, when the server variable enables it and COOLDOWN seconds have passed since the last
 * start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 
public class SuitcaseCrystalCountProbability
{
   public int count; 
   public float probability; 
}
   
[Serializable]
public class SuitcaseSuperdeal
{
   /// <summary>
   /// Measured from startTime, not from the end of the previous window, so another window may begin
   /// 604800 seconds after one starts.
   /// </summary>
   public const int COOLDOWN = 604800;
   public const int DURATION = 345600; //на протяжении скольки секунд можно набирать кристаллы
   public const int MIN_CRYSTAL_COUNT = 60;
   public const int MAX_CRYSTAL_COUNT = 120; 
   public const int MIN_USER_LEVEL = 7; 
   
   [SerializeField]
   private int crystalsCount;     
   public bool isBought;
   public int startTime;
   
   static List<SuitcaseCrystalCountProbability> countProbabilities;
   
   static SuitcaseSuperdeal()
   {
	   // Probabilities is projected from this same list, so the index returned for a draw maps
	   // back to the count of that entry.
	   countProbabilities = new List<SuitcaseCrystalCountProbability>
      {
         new SuitcaseCrystalCountProbability
         {
            count = 3,
            probability = 0.25f
         },
         new SuitcaseCrystalCountProbability
         {
            count = 4,
            probability = 0.5f
         },
         new SuitcaseCrystalCountProbability
         {
            count = 5,
            probability = 0.25f
         }
      };
   }
   
   static List<float> Probabilities
   {
      get
      {
         return countProbabilities.Select( countProbability => countProbability.probability).ToList();
      }
   }
   
   static int GetRandomCrystalCount()
   {       
      int index = Helpers.GetEventIndex( Probabilities);
      return countProbabilities[index].count;
   }
   
   public int TimePassed
   {
      get
      {
         return Helpers.GetCurrentTime() - startTime;
      }
   }
   
   public int TimeRemain
   {
      get
      {
         return startTime + DURATION - Helpers.GetCurrentTime();
      }
   }
   
   public bool  IsActive
   {
      get
      {
         // Buying ends the offer early, even if time remains.
         return TimePassed < DURATION && !isBought;
      }
   }
   
   public bool IsActivatedOnServer
   {
      get
      {
		  return GameConfiguration.GetCustomVariable( "suitcase_is_active") == "1";
      }
   }
   
   public void StartNew()
   {
	   if (GameManager.instance.gameState.getUserLevel() < MIN_USER_LEVEL)
		{
			return;
		}
	   
      if (!IsActivatedOnServer || TimePassed < COOLDOWN)
      {
         return;
      }
         
      // Resets the counter and purchase flag for the new window; the old count is discarded.
      crystalsCount = 0;
      isBought = false;      
      startTime = Helpers.GetCurrentTime();
   }
   
   public int TakeCrystals()
   {
      if (!IsActive)
      {
         return 0;
      }

      int count = GetRandomCrystalCount();
      incrementCrystals( count);
      return count;      
   }
      
   void incrementCrystals( int count)
   {
      crystalsCount += count;
      // Example: 118 crystals plus a draw of 4 gives 122, which is clamped to 120, while
      // TakeCrystals still returns 4.
      if ( crystalsCount > MAX_CRYSTAL_COUNT)
      {
         crystalsCount = MAX_CRYSTAL_COUNT;
      }
   }   
         
   public int CrystalsCount
   {
      get
      {
         return crystalsCount;
      }
   }      
   
   public bool CanBuyCrystals
   {
      get
      {
         return crystalsCount >= MIN_CRYSTAL_COUNT;
      }
   }   
}
