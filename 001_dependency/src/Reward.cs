/*
 * Serializable description of one prize, where type selects which fields matter. Apply grants it
 * to the player's profile. The three random upgrade-card types resolve once into a cached concrete
 * UpgradeCard reward, which ToString and Apply share until ResetRandomReward. GetSumReward totals
 * the money, premium and prize-card counts of a list.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class Reward
{
    public enum Type
    {
        Money,
        Premium,
        Car,
        UpgradeCard,
        PrizeCard,
        UpgradeCardRandom,
        UpgradeCardRandomCategory,
        UpgradeCardRandomGrade,
        RefillGas,
        UndergroundTicket,
        UpgradePart,
        Blueprint
    }

    public Type type;
    /// <summary>
    /// Amounts are anti-cheat obscured floats, and GetSumReward casts them to float before adding.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat money;
    public float tmp_money;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat premium;
    public float tmp_premium;
    public string carName;
    public UpgradeData2.UpgradeCategory upgradeCategory;
    public UpgradeData2.UpgradeGrade upgradeGrade;
    public InfoCarData.CarClass carClass;

    public int prizeCardCount;
    public int carPaintId = 1;
    /// <summary>
    /// Not serialized, so it stays 0 after loading.
    /// </summary>
    [NonSerialized]
    public int priority = 0;


    public Reward() {}
    public Reward(Type rType)
    {
        type = rType;
    }

    /// <summary>
    /// Copies type, amounts, car and card fields and both blueprint flags. The cached random card
    /// is not copied, so a copy draws its own on first use.
    /// </summary>
    public Reward(Reward proto)
    {
        type = proto.type;
        money = proto.money;
        premium = proto.premium;
        carName = proto.carName;
        upgradeCategory = proto.upgradeCategory;
        upgradeGrade = proto.upgradeGrade;
        carClass = proto.carClass;
        prizeCardCount = proto.prizeCardCount;

        isPlatinumBluePrint = proto.isPlatinumBluePrint;
        isGoldBluePrint = proto.isGoldBluePrint;
    }

    /// <summary>
    /// Set by Apply for Blueprint rewards: true when the drawn car's modification is not Street.
    /// </summary>
    public bool isGoldBluePrint { get; private set; }
    public bool isPlatinumBluePrint { get; set; }

    /// <summary>
    /// Parts collected for the drawn car, read back after a Blueprint reward adds one.
    /// </summary>
    public int bluePrintsCollectedCount { get; private set; }

    Reward _randomUpgradeCard = null;

    /// <summary>
    /// Draws once and keeps this reward's carClass. RandomCategory keeps the given grade,
    /// RandomGrade keeps the given category, and any other type randomises both.
    /// </summary>
    public Reward randomUpgradeCard
    {
        get
        {
            if (_randomUpgradeCard == null)
            {
                _randomUpgradeCard = new Reward(Type.UpgradeCard);
                _randomUpgradeCard.carClass = carClass;

                switch (type)
                {
                    case Type.UpgradeCardRandomCategory:
                        _randomUpgradeCard.upgradeCategory = UpgradeData2.RandomUpgradeCategory();
                        _randomUpgradeCard.upgradeGrade = upgradeGrade;
                        break;
                    case Type.UpgradeCardRandomGrade:
                        _randomUpgradeCard.upgradeCategory = upgradeCategory;
                        _randomUpgradeCard.upgradeGrade = UpgradeData2.RandomUpgradeGrade();
                        break;
                    default:
                        _randomUpgradeCard.upgradeCategory = UpgradeData2.RandomUpgradeCategory();
                        _randomUpgradeCard.upgradeGrade = UpgradeData2.RandomUpgradeGrade();
                        break;
                }
            }
            return _randomUpgradeCard;
        }
    }

    public override string ToString()
    {
        // Types without a case, such as UpgradePart and Blueprint, return an empty string. The
        // random card types describe the resolved card and draw it if needed.
        switch (type)
        {
            case Type.Money:
                return "Money " + money;
            case Type.Premium:
                return "Premium " + premium;
            case Type.Car:
                return "Car " + carName;
            case Type.UpgradeCard:
                return string.Format("UpgradeCard {0} {1} {2}", carClass, upgradeCategory, upgradeGrade);
            case Type.UpgradeCardRandom:
            case Type.UpgradeCardRandomCategory:
            case Type.UpgradeCardRandomGrade:
                return randomUpgradeCard.ToString();
            case Type.PrizeCard:
                return "Prize cards " + prizeCardCount;
            case Type.RefillGas:
                return "Refill gas";
            case Type.UndergroundTicket:
                return "UndergroundTicket";
        }
        return string.Empty;
    }

    /// <summary>
    /// Ranks only fixed upgrade cards, by the numeric value of their grade. Every other type scores
    /// 0.
    /// </summary>
    public int WantedValue()
    {
        if (type == Type.UpgradeCard)
        {
            return (int)upgradeGrade;
        }
        return 0;
    }

    public void Apply(bool doubleDrop = false)
    {
        // doubleDrop doubles only Money rewards.
        switch (type)
        {
            case Type.Money:
                if (doubleDrop)
                {
                    Money.AddIt(new Money(money * 2, 0));
                }
                else
                { 
                    Money.AddIt(new Money(money, 0));                
                }
				break;
            case Type.Premium:
                Money.AddIt(new Money(0, premium));
                break;
            case Type.Car:
                // A car already owned is not granted again and does not become current.
                if (!Settings.Instance.HasCar(carName))
                {
                    Settings.Instance.AddCar(carName, carPaintId);
                    Settings.Instance.profile.CurrentCar = carName;
                }
                break;
            case Type.UpgradeCard:
                {
                    var castedClass = carClass;
                    // A class of Nothing or Last sends the card to the current car's class.
                    if (castedClass == InfoCarData.CarClass.Nothing || castedClass == InfoCarData.CarClass.Last)
                        castedClass = InfoCarData.CurrentCarClass();
                    Settings.Instance.AddUpgradeCard(castedClass, upgradeCategory, upgradeGrade);
                }
                break;
            case Type.UpgradeCardRandom:
            case Type.UpgradeCardRandomCategory:
            case Type.UpgradeCardRandomGrade:
                randomUpgradeCard.Apply();
                break;
            // Applying a PrizeCard changes nothing in this method.
            case Type.PrizeCard:
                break;
            case Type.RefillGas:
                InfoCarData.instance.gasData.RefillGas();
                break;
            case Type.UndergroundTicket:
                {
                    var undergroundInfo = Settings.Instance.profile.ProgressEvents.Undergrounds;
                    // Tickets are capped at Tournament.MaxTickets, and at the cap nothing is
                    // added.
                    if (undergroundInfo.TicketsCount < Tournament.MaxTickets)
                        undergroundInfo.TicketsCount += 1;
                }
                break;
            case Type.UpgradePart:
                // Overwrites this reward's carClass and category with the black-market picks and
                // keeps upgradeGrade, so ToString and later reads show what was granted.
                carClass = BlackMarketInfo.GetMostPossibleCarClassForUpgradePart();
                upgradeCategory = BlackMarketInfo.GetMostPossibleCategoryForCarClass(carClass);
                Settings.Instance.AddUpgradeCard(carClass, upgradeCategory, upgradeGrade);
                break;
            case Type.Blueprint:
                // Overwrites carName and carClass with the drawn car, adds one part and saves. The
                // resulting count and gold flag are left on this reward.
                carName = BlackMarketInfo.GetCarClassForBlueprint(isPlatinumBluePrint);
                carClass = InfoCarData.CarClassByName(carName);
                CarBlueprints.AddBlueprintPart(carName, 1);
                bluePrintsCollectedCount = CarBlueprints.GetBlueprintPartsCollected(carName);
                var carModification = CarBlueprints.CarModification(carName);
                isGoldBluePrint = carModification != InfoCarData.CarModification.Street;
                Settings.Instance.SaveProfile();
                break;
        }
    }

    /// <summary>
    /// Returns a new reward whose type is Money, the enum's zero value, holding the totals; other
    /// types are ignored. Double drop is checked per money item, so three money rewards of 100 sum
    /// to 600 when it is on.
    /// </summary>
    public static Reward GetSumReward(List<Reward> rewards)
    {
        Reward sum = new Reward();

        foreach (var lrew in rewards)
        {
            if (lrew.type == Type.Money)
            {
                if (Settings.Instance.IsDoubleDrop())
                {
                    sum.money = sum.money + ((float)lrew.money * 2);
                }
                else
                {
                    sum.money = sum.money + (float)lrew.money;       
                }
            }
            if (lrew.type == Type.Premium)
            {
                sum.premium = sum.premium + (float)lrew.premium;
            }
            if (lrew.type == Type.PrizeCard)
            {
                sum.prizeCardCount = sum.prizeCardCount + lrew.prizeCardCount;
            }
        }

        return sum;
    }

    public Reward Copy()
    {
        return new Reward(this);
    }

    /// <summary>
    /// The next read of randomUpgradeCard draws a new card.
    /// </summary>
    public void ResetRandomReward()
    {
        _randomUpgradeCard = null;
    }

    /// <summary>
    /// Counts UpgradePart as an upgrade card along with the fixed and random card types.
    /// </summary>
    public bool IsUpgradeCard
    {
        get
        {
            return type == Type.UpgradeCard || type == Type.UpgradeCardRandom 
                 || type == Type.UpgradeCardRandomGrade || type == Type.UpgradeCardRandomCategory
                 || type == Type.UpgradePart;
        }
    }
}
