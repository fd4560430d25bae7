/*
 * Holds tournament configuration as serialized inspector data and builds random card reward draws
 * from it. GetRandomCardRewards puts the special upgrade entries and the weighted cardRewards
 * entries into one pool, then returns count distinct pool positions in shuffled order.
 * GetTournamentPrice scales the current car's rating by costCoef, and GetBoosterPrice looks up a
 * price by booster type. The remaining tables start with six entries each.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TournamentData : MonoBehaviour
{
    [Serializable]
    public class RoundReward
    {
        public List<Reward> rewards = new List<Reward>();
    }

    [Serializable]
    public class CardReward
    {
        public Reward reward;
        public int priority;
        /// <summary>
        /// Number of times this entry goes into the pool in GetRandomCardRewards, so a weight of 3
        /// gives it three chances. A weight of 0 or less leaves it out.
        /// </summary>
        public int weight = 1;
    }

    [Serializable]
    public class OpponentTime
    {
        public float maxTime;
        public float minTime;

        /// <summary>
        /// Arguments are taken in max-then-min order: new OpponentTime(0.2f, 0.05f) sets maxTime to
        /// 0.2 and minTime to 0.05.
        /// </summary>
        public OpponentTime(float t1, float t2)
        {
            maxTime = t1;
            minTime = t2;
        }
    }

    [Serializable]
    public class BoosterPrice
    {
        public BoosterData.Type    type;
        public Money               price = new Money();
    }

    [Serializable]
    public class UpgradeSpecialCaseRewrads
    {
        public List<UpgradeData2.UpgradeCategory>   category;
        public List<UpgradeData2.UpgradeGrade>      grade;
        public List<int>                            priority;
        public InfoCarData.CarClass                 carClass;
    }

    [Serializable]
    public class FakeBoosterInfo
    {
        public float minQuota = 0.2f;
        public float probability = 0.5f;
    }

    public LevelData tournamentLevel;
    public UpgradeSpecialCaseRewrads    cardRewardSpecial;
    public List<RoundReward>            roundRewards = new List<RoundReward>();
    public List<CardReward>             cardRewards = new List<CardReward>();
    /// <summary>
    /// Returns all seven upgrade categories in random order. GetRandomCardRewards uses the list as
    /// a bag and takes items from its end.
    /// </summary>
    private List<UpgradeData2.UpgradeCategory>  Categories()
    {
        var cat = new List<UpgradeData2.UpgradeCategory> {
            UpgradeData2.UpgradeCategory.Engine,
            UpgradeData2.UpgradeCategory.Induction,
            UpgradeData2.UpgradeCategory.Intake,
            UpgradeData2.UpgradeCategory.Drivetrain,
            UpgradeData2.UpgradeCategory.Tires,
            UpgradeData2.UpgradeCategory.Weight,
            UpgradeData2.UpgradeCategory.Nitro
        };
        return cat.Shuffle();
    }
    public List<Reward>    GetRandomCardRewards(int count)
    {
        var result = new List<Reward>();
        // Only as many special cards are made as both the category and grade lists can supply.
        // With 4 categories and 2 grades, two cards are added, pairing shuffled categories with
        // grades by index.
        var count_special = Mathf.Min(cardRewardSpecial.category.Count, cardRewardSpecial.grade.Count);
        var category = cardRewardSpecial.category.Shuffle();
        var grade = cardRewardSpecial.grade;
        var priority = cardRewardSpecial.priority;
        // Pads the serialized priority list in place with zeros so priority[i] exists for each
        // grade index. With 3 grades and 1 priority it becomes [p, 0, 0], and the padding stays on
        // this object.
        while ( priority.Count < grade.Count) { priority.Add(0); }
        for ( int i = 0; i < count_special; ++i )
            result.Add(new Reward(Reward.Type.UpgradeCard) {
                carClass = cardRewardSpecial.carClass,
                upgradeCategory = category[i],
                upgradeGrade = grade[i],
                priority = priority[i],
            });

        var categories = Categories();
        foreach ( var crw in cardRewards ) {
            for ( int i = 0; i < crw.weight; ++i )
            {
                // For UpgradeCardRandom, a new reward of that type gets the entry's car class. Its
                // randomUpgradeCard value is added to the pool with the entry's priority.
                if ( crw.reward.type == Reward.Type.UpgradeCardRandom )
                {
                    var r = new Reward(Reward.Type.UpgradeCardRandom) {
                        carClass = crw.reward.carClass
                    }.randomUpgradeCard;
                    r.priority = crw.priority;
                    result.Add(r);
                } 
                else if ( crw.reward.type == Reward.Type.UpgradeCardRandomCategory )
                {
                    var r = new Reward(Reward.Type.UpgradeCard);
                    if ( categories.Count == 0)
                        categories = Categories();
                    r.carClass = crw.reward.carClass;
                    r.upgradeCategory = categories[categories.Count - 1];
                    r.upgradeGrade = crw.reward.upgradeGrade;
                    categories.RemoveAt(categories.Count - 1);
                    r.priority = crw.priority;
                    result.Add(r);
                }
                else
                {
                    // Any other type adds the configured Reward object itself, once per weight.
                    // The duplicates are one shared instance, and the entry's priority is written
                    // onto it.
                    crw.reward.priority = crw.priority;
                    result.Add(crw.reward);
                }
            }
        }
        // Shuffles pool indices rather than the rewards, then takes the first count of them, so no
        // pool position is picked twice. count must not exceed the pool size, because
        // result[ind[i]] is read for each i below count.
        var ind = new List<int>();

        for ( int i = 0; i < result.Count; ++i )
            ind.Add(i);
        ind = ind.Shuffle();

        var ret = new List<Reward>();

        for ( int i = 0; i < count; ++i )
            ret.Add(result[ind[i]]);

        return ret;
    }


    public Money    GetTournamentPrice()
    {
        // Truncates rating times costCoef to an int for the first Money argument, with 0 as the
        // second. A rating of 250 with costCoef 1.2 gives 300.
        return new Money((int)(Settings.Instance.currentCar.Rating * costCoef), 0);
    }

    public Money    GetBoosterPrice(BoosterData.Type type)
    {
        // Takes the first entry whose type matches, and returns null when none does. A match
        // returns the stored Money object itself, so changing it changes the configured price.
        var bp = boosterPrices.Find((BoosterPrice a) => { return a.type == type; } );
        return bp == null ? null : bp.price;
    }

    public List<BoosterPrice>   boosterPrices = new List<BoosterPrice>();

    /// <summary>
    /// Six default entries, each given as (maxTime, minTime).
    /// </summary>
    public List<OpponentTime>   opponentTimes = new List<OpponentTime> {
                                    new OpponentTime(0.2f, 0.05f),
                                    new OpponentTime(0.1f, 0.03f),
                                    new OpponentTime(0.05f, 0.00f),
                                    new OpponentTime(0.025f, 0.00f),
                                    new OpponentTime(0.015f, 0.00f),
                                    new OpponentTime(0.005f, 0.00f)
    };
    public List<OpponentTime>   opponentBoostersTimeFactors = new List<OpponentTime> {
                                    new OpponentTime(0f, 0f),
                                    new OpponentTime(0f, 0f),
                                    new OpponentTime(0f, 0f),
                                    new OpponentTime( 0f, -0.25f),
                                    new OpponentTime( 0f, -0.5f),
                                    new OpponentTime( 0f, -1.0f)
    };
    public List<OpponentTime>   opponentReactionTimes = new List<OpponentTime> {
                                    new OpponentTime(0.2f, 0.1f),
                                    new OpponentTime(0.2f, 0.1f),
                                    new OpponentTime(0.2f, 0.1f),
                                    new OpponentTime(0.2f, 0.1f),
                                    new OpponentTime(0.2f, 0.1f),
                                    new OpponentTime( 0.2f, 0.1f)
    };

    public List<FakeBoosterInfo> fakeBoosters = new List<FakeBoosterInfo>() {
        new FakeBoosterInfo(),
        new FakeBoosterInfo(),
        new FakeBoosterInfo(),
        new FakeBoosterInfo(),
        new FakeBoosterInfo(),
        new FakeBoosterInfo()
        };

    public float[]      raceOpponentProbability = new float[6] { 0.05f, 0.1f, 0.2f, 0.3f, 0.4f, 0.6f };

    public int          winsToPass;
    public int          freeFalseStart;
    public int          freeRestart;
    public int          fakeProgress;
    public float        timeOffsetOnLaunchTutor;

    public float        costCoef = 1.0f;
    public List<float>  rewardCoef_New = new List<float> { 0.6f, 1.6f, 3.6f, 5.4f, 8.2f, 12.0f };

    public int          racesCountToWin = 4;
    public float        nextTournamentDelay = 15f;

    public bool         tutorialTournament;
}
