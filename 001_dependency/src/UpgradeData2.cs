using UnityEngine;
using Thrift.Transport;
using System.Collections.Generic;
using PelvaLix;
using System;

public static class UpgradeData2
{
	/// <summary>
	/// Более дешевый апгрейд
	/// </summary>
	public const UpgradeGrade LessPremiumUpgrade = UpgradeGrade.Silver;

    [System.Serializable]
    public class UpgradeList : ISerializationCallbackReceiver
    {
        private NetworkModel.Upgrades model = new NetworkModel.Upgrades();

        [SerializeField]
        private List<byte> saveModel = new List<byte>();

        public static int maxRaceUpgrades = 6;
        public static int maxDefaultUpgrades = 5;

        public UpgradeList(bool raceMode = false)
        {
            model.RaceMod = raceMode;
            Fill();
        }

        public UpgradeList(NetworkModel.Upgrades newModel)
        {
            turboCharged = newModel.TurboCharged;
            nitroSystem = newModel.NitroSystem;
            raceMod = newModel.RaceMod;
            Fill();

            UpateList(model.Engine, newModel.Engine);
            UpateList(model.Induction, newModel.Induction);
            UpateList(model.Intake, newModel.Intake);
            UpateList(model.Drivetrain, newModel.Drivetrain);
            UpateList(model.Tires, newModel.Tires);
            UpateList(model.Weight, newModel.Weight);
            UpateList(model.Nitro, newModel.Nitro);
        }

        static void UpateList(List<NetworkModel.UpgradeCard> list, List<NetworkModel.UpgradeCard> newList)
        {
            for (int i = 0; i < newList.Count; i++)
            {
                list[i] = newList[i];
            }
        }

        static void UpatePrevousList(List<NetworkModel.UpgradeCard> list, List<NetworkModel.UpgradeCard> newList)
        {
            int i = 0;
            for (; i < newList.Count; i++)
            {
                list[i] = newList[i];
            }
            for(int nullgrade = 0; i < maxRaceUpgrades; i++)
            {
                if (list[i].Grade != nullgrade)
                    list[i] = new NetworkModel.UpgradeCard(list[i].Category, nullgrade);
            }
        }

        public void Update(NetworkModel.Upgrades newModel)
        {
            turboCharged = newModel.TurboCharged;
            nitroSystem = newModel.NitroSystem;
            raceMod = newModel.RaceMod;

			UpatePrevousList(model.Engine, newModel.Engine);
            UpatePrevousList(model.Induction, newModel.Induction);
            UpatePrevousList(model.Intake, newModel.Intake);
            UpatePrevousList(model.Drivetrain, newModel.Drivetrain);
            UpatePrevousList(model.Tires, newModel.Tires);
            UpatePrevousList(model.Weight, newModel.Weight);
            UpatePrevousList(model.Nitro, newModel.Nitro);
        }

        public NetworkModel.Upgrades ToNetworkModel()
        {
            return model;
        }
            

        public void OnBeforeSerialize()
        {
            var data = TMemoryBuffer.Serialize(model);
            saveModel = new List<byte>(data);
        }

        public void OnAfterDeserialize()
        {
            if (saveModel.Count > 0)
            {
                var netModel = TMemoryBuffer.DeSerialize<NetworkModel.Upgrades>(saveModel.ToArray());
                if (netModel != null)
                    model = netModel;
            }
        }

        public static NetworkModel.Upgrades CreateUpgrades(UpgradeGrade grade = UpgradeGrade.Nothing)
        {
            UpgradeList list = new UpgradeList();
            list.Fill(grade);
            return list.model;
        }
        List<NetworkModel.UpgradeCard> Fill(UpgradeCategory cardCategory, UpgradeGrade cardGrade)
        {
            List<NetworkModel.UpgradeCard> cards = new List<NetworkModel.UpgradeCard>(UpgradeData2.UpgradeList.maxRaceUpgrades);

            int i = 0;
            int grade = (int)cardGrade;
            for (; i < maxUpgradeCount; i++)
            {
                cards.Add(new NetworkModel.UpgradeCard((int)cardCategory, grade));
            }
            grade = 0;
            for(; i < maxRaceUpgrades; i++)
            {
                cards.Add(new NetworkModel.UpgradeCard((int)cardCategory, grade));
            }

            return cards;
        }

        public void Fill(UpgradeGrade grade = UpgradeGrade.Nothing)
        {
            model.Engine = Fill (UpgradeCategory.Engine, grade);
            model.Induction = Fill (UpgradeCategory.Induction, grade);
            model.Intake = Fill (UpgradeCategory.Intake, grade);
            model.Drivetrain = Fill (UpgradeCategory.Drivetrain, grade);
            model.Tires = Fill (UpgradeCategory.Tires, grade);
            model.Weight = Fill (UpgradeCategory.Weight, grade);
            model.Nitro = Fill (UpgradeCategory.Nitro, grade);
        }

        public List<NetworkModel.UpgradeCard> values(UpgradeCategory cat)
        {
            switch (cat)
            {
                case UpgradeCategory.Engine: return model.Engine;
                case UpgradeCategory.Induction: return model.Induction;
                case UpgradeCategory.Intake: return model.Intake;
                case UpgradeCategory.Drivetrain: return model.Drivetrain;
                case UpgradeCategory.Tires: return model.Tires;
                case UpgradeCategory.Weight: return model.Weight;
                case UpgradeCategory.Nitro: return model.Nitro;
            }

            return null;
        }

        public bool turboCharged {
            get { return model.TurboCharged || raceMod || CountNot (UpgradeCategory.Induction, UpgradeGrade.Nothing) > 0; }
            set { model.TurboCharged = value; }
        }

        public bool nitroSystem {
            get { return model.NitroSystem || raceMod || CountNot (UpgradeCategory.Nitro, UpgradeGrade.Nothing) > 0; }
            set { model.NitroSystem = value; }
        }

        public bool raceMod {
            get { return model.RaceMod; }
            set { model.RaceMod = value; }
        }

        public int maxUpgradeCount
        {
            get { return raceMod ? maxRaceUpgrades : maxDefaultUpgrades; }
        }
        public UpgradeList MaxUpgrades ()
        {
            Fill (maxGrade);
            return this;
        }

        public int Count (UpgradeCategory category, UpgradeGrade grade)
        {
            int count = 0;
            var list = values (category);
            for (int i = 0, count_i = list.Count; i < count_i; i++) {
                if (list [i].Grade == (int)grade)
                    ++count;
            }

            return count;
        }

        public int CountNot(UpgradeCategory category, UpgradeGrade grade)
        {
            int count = 0;
            var list = values(category);
            for (int i = 0, count_i = list.Count; i < count_i; i++)
            {
                if (list[i].Grade != (int)grade)
                    ++count;
            }
            return count;
        }

        public void SetUpgrade (UpgradeCategory category, UpgradeGrade grade, int slotIdx)
        {
            values (category) [slotIdx] = new NetworkModel.UpgradeCard ((int)category, (int)grade);
        }

        public UpgradeGrade MinGrade (UpgradeCategory category)
        {
            int val = int.MaxValue;
            var list = values (category);
            for (int i = 0; i < maxUpgradeCount; i++)
                val = Mathf.Min (val, list [i].Grade);
            return (UpgradeGrade)val;
        }

        public UpgradeGrade MaxGrade (UpgradeCategory category)
        {
            int val = int.MinValue;
            var list = values (category);
            for (int i = 0; i < maxUpgradeCount; i++)
                val = Mathf.Max (val, list [i].Grade);
            return (UpgradeGrade)val;
        }
    }

    public enum UpgradeGrade
    {
        Nothing,
        Common,
        Uncommon,
        Street,
        Race,
        Pro,
        Prototype,
        Silver,
        Last
    }

    public enum UpgradeCategory
    {
        Engine,
        Induction,
        Intake,
        Drivetrain,
        Tires,
        Weight,
        Nitro,
        Last
    }

    public enum UpgradeEffect
    {
        Torque,
        ShiftTime,
        Grip,
        Weight,
        NitroTorque,
        NitroDuration,
        TurboPressure,
        FrontDownForce,
        RearDownForce,
		NitroTorqueDefault,
        Last
    }

    public enum RaceModification
    {
        BaseTorque,
        BaseWeight,
        BaseGrip,
        Torque,
        Weight,
        Grip,
        Last
    }

    public enum PartPriceType
    {
        Install,
        Demount,
        Sell
    }

	public static Xml2Table.XmlTable<float> share;
	public static Xml2Table.XmlTable<float> parts;
	public static Xml2Table.XmlTable<float> quota;
	public static Xml2Table.XmlTable<float> upgradeBasePrice;
	public static Xml2Table.XmlTable<float> upgradeModPrice;
	public static Xml2Table.XmlTable<float> upgradeClassPrice;
	public static Xml2Table.XmlTable<float> boosterData;
	public static Xml2Table.XmlTable<int> rewardsData;
	public static Xml2Table.XmlTable<float> raceModifications;
	public static Xml2Table.XmlTable<int> onlineLadder;

	public static string xmlPath = "UpgradeDataXml";
	#if UNITY_EDITOR
	public static string xmlPathFull
	{
		get { return "Assets/Resources/"+xmlPath+".xml"; }
	}
	#endif

	static float[,]				share_values = new float[(int)UpgradeCategory.Last, (int)UpgradeEffect.Last];
	static float[,]				parts_values = new float[(int)UpgradeCategory.Last, (int)UpgradeGrade.Last];

	static Dictionary<string, float[]>	cars_quota = new Dictionary<string, float[]>();
	static Dictionary<string, float[]>	cars_race_modif = new Dictionary<string, float[]>();

	public static System.DateTime loadedTimestamp;

	public static bool dataIsLoaded
	{
		get
		{
			return share != null && parts != null && quota != null;
		}
	}

	public static void CheckLoaded()
	{
		if(!dataIsLoaded)
			ReloadTables();
	}

	public static void ReloadTables()
	{
		Xml2Table.XmlData data = Xml2Table.LoadXmlFromResources(xmlPath);
		share = Xml2Table.GetTable<float>(data, "UpgradeShare");
		parts = Xml2Table.GetTable<float>(data, "UpgradePartEffect");
        quota = Xml2Table.GetTable<float>(data, "UpgradeQuota");
		upgradeBasePrice = Xml2Table.GetTable<float>(data, "UpgradeBasePrice");
		upgradeModPrice = Xml2Table.GetTable<float>(data, "UpgradeModPrice");
		upgradeClassPrice = Xml2Table.GetTable<float>(data, "UpgradeClassPrice");
        boosterData = Xml2Table.GetTable<float>(data, "BoosterData");
        rewardsData = Xml2Table.GetTable<int>(data, "RewardsData");
        raceModifications = Xml2Table.GetTable<float>(data, "RaceModifications");
        onlineLadder = Xml2Table.GetTable<int>(data, "OnlineLadder");

		UpdateShare();
		UpdateParts();

		cars_quota.Clear();
		cars_race_modif.Clear();

		loadedTimestamp = System.DateTime.Now;
	}

	private static void UpdateShare()
	{
		for(UpgradeCategory category = 0; category <= UpgradeCategory.Nitro; category++)
		{
			for(UpgradeEffect effect = 0; effect < UpgradeEffect.NitroTorqueDefault; effect++)
			{
				share_values[(int)category, (int)effect] = share.GetValue(category.ToString(), effect.ToString());
			}
		}
	}

	private static void UpdateParts()
	{
		for(UpgradeCategory category = 0; category <= UpgradeCategory.Nitro; category++)
		{
			for(UpgradeGrade grade = 0; grade < UpgradeGrade.Last; grade++)
			{
				parts_values[(int)category, (int)grade] = grade == UpgradeGrade.Nothing ? 0f : parts.GetValue(category.ToString(), grade.ToString());
			}
		}
	}

	private static float[] ReadQuotasForCar(string carId)
	{
		float[] values = new float[(int)UpgradeEffect.Last];
		for(UpgradeEffect effect = 0; effect < UpgradeEffect.Last; effect++)
			values[(int)effect] = quota.GetValue(carId, effect.ToString());
		
		cars_quota[carId] = values;
		return values;
	}

	private static float[] ReadRaceModifForCar(string carId)
	{
		float[] values = new float[(int)RaceModification.Last];
		for(RaceModification modif = 0; modif < RaceModification.Last; modif++)
			values[(int)modif] = raceModifications.GetValue(carId, modif.ToString());

		cars_race_modif[carId] = values;
		return values;
	}

	public static float GetShareEffect(UpgradeCategory cat, UpgradeEffect effect)
	{
		return share_values[(int)cat, (int)effect];
	}

	public static float GetPartEffect(UpgradeCategory cat, UpgradeGrade grade)
	{
		return parts_values[(int)cat, (int)grade];
	}

	public static float[] GetQuotas(string carId)
	{
        float[] quotas = null;
        cars_quota.TryGetValue(carId, out quotas);
		if(quotas == null)
			quotas = ReadQuotasForCar(carId);

		return quotas;
	}

	public static float[] GetRaceModifications(string carId)
	{
        float[] modifs = null;
        cars_race_modif.TryGetValue(carId, out modifs);
		if(modifs == null)
			modifs = ReadRaceModifForCar(carId);

		return modifs;
	}

	public static bool IsPremiumGrade(UpgradeGrade grade)
	{
		return grade == LessPremiumUpgrade;
	}

	public class Result
	{
		public CarDesc stockCarDescr;
		public CarDesc carDescr;
		public CarDesc.TorqueCurveSample[] nitroTorque;
		public float nitroDuration;
		public int nitroCount;
	}

    public static Result ApplyUpgrades(Car car, UpgradeList upgradeList, Opponents.Quota quota)
    {
        string carId = car.name;
        CarDesc carDescr;
        car.GetCarDesc (out carDescr);

        return ApplyUpgrades (carDescr, carId, upgradeList, quota);
    }

    public static Result ApplyUpgrades(CarDesc carDescr, string carName, UpgradeList upgradeList, Opponents.Quota quotaInfo)
	{
		float upgradesMultiplier = 1f;
		bool forceTurbo = false;
		bool forceNitro = false;
		bool lockTurbo = false;
		bool lockNitro = false;

		if(quotaInfo != null)
		{
			upgradesMultiplier = quotaInfo.upgradesValue;
			forceTurbo = upgradeList.raceMod || quotaInfo.forcedTurbo;
			forceNitro = upgradeList.raceMod || quotaInfo.forcedNitro;
			lockTurbo = !forceTurbo;
			lockNitro = !forceNitro;
		}

		if(!dataIsLoaded)
			ReloadTables();

		Result result = new Result();
		CarDesc newCarDescr = new CarDesc();
		newCarDescr.CopyFrom(carDescr);
		float[] metrics = upgradeEffects_preallock;
		float[] factor = upgradeFactor_preallock;
		for(UpgradeEffect effect = 0; effect < UpgradeEffect.Last; effect++)
		{
			metrics[(int)effect] = 0f;
			factor[(int)effect] = 0f;
		}

		float[] quota = GetQuotas(carName);
		for(UpgradeCategory cat = 0; cat <= UpgradeCategory.Nitro; cat++)
		{
			if(cat == UpgradeCategory.Induction && lockTurbo)
				continue;
			if(cat == UpgradeCategory.Nitro && lockNitro)
				continue;
			
			var cards = upgradeList.values(cat);
            for (int num = cards.Count, i = 0; i < num; ++i)
			{
				UpgradeGrade grade = (UpgradeGrade)cards[i].Grade;
				if(grade == UpgradeGrade.Nothing)
					continue;
				
				float part = GetPartEffect(cat, grade);
				for(UpgradeEffect effect = 0; effect < UpgradeEffect.Last; effect++)
				{
					float effect_share = GetShareEffect(cat, effect);
					float quota_grade = quota[(int)effect] * upgradesMultiplier;

					factor[(int)effect] += upgradesMultiplier * part * effect_share;
					metrics[(int)effect] += quota_grade * part * effect_share;
				}
			}
		}
		metrics[(int)UpgradeEffect.FrontDownForce] = Math.Max(0f, metrics[(int)UpgradeEffect.FrontDownForce]);
		metrics[(int)UpgradeEffect.RearDownForce] = Math.Max(0f, metrics[(int)UpgradeEffect.RearDownForce]);

		if(upgradeList.raceMod)
		{
			float[] race_modif = GetRaceModifications(carName);
			metrics[(int)UpgradeEffect.Torque] += factor[(int)UpgradeEffect.Torque] * race_modif[(int)RaceModification.Torque] + race_modif[(int)RaceModification.BaseTorque];
			metrics[(int)UpgradeEffect.Weight] += factor[(int)UpgradeEffect.Weight] * race_modif[(int)RaceModification.Weight] + race_modif[(int)RaceModification.BaseWeight];
			metrics[(int)UpgradeEffect.Grip] += factor[(int)UpgradeEffect.Grip] * race_modif[(int)RaceModification.Grip] + race_modif[(int)RaceModification.BaseGrip];
		}

		for(int i=0; i<newCarDescr.engine.torqueCurveSamples.Length; i++)
		{
			newCarDescr.engine.torqueCurveSamples[i].torque += (newCarDescr.engine.torqueCurveSamples[i].torque * metrics[(int)UpgradeEffect.Torque]);
		}
		if(!lockTurbo && (upgradeList.turboCharged || forceTurbo))
		{
			newCarDescr.engine.turboCharged = true;
			newCarDescr.engine.turboPressure += (newCarDescr.engine.turboPressure * metrics[(int)UpgradeEffect.TurboPressure]);
		}
		newCarDescr.gearBox.gearShiftingDelay += (newCarDescr.gearBox.gearShiftingDelay * metrics[(int)UpgradeEffect.ShiftTime]);
		newCarDescr.weight.mass += (newCarDescr.weight.mass * metrics[(int)UpgradeEffect.Weight]);
		newCarDescr.aero.frontDownforce += metrics[(int)UpgradeEffect.FrontDownForce];
		newCarDescr.aero.rearDownforce += metrics[(int)UpgradeEffect.RearDownForce];

		if(!lockNitro && (upgradeList.nitroSystem || metrics[(int)UpgradeEffect.NitroTorque] > 0 || forceNitro))
		{
			metrics[(int)UpgradeEffect.NitroTorque] += quota[(int)UpgradeEffect.NitroTorqueDefault];
			var torque = newCarDescr.engine.torqueCurveSamples;
			CarDesc.TorqueCurveSample[] nitroTorque = new CarDesc.TorqueCurveSample[torque.Length];
			for(int i=0; i<torque.Length; i++)
			{
				nitroTorque[i] = new CarDesc.TorqueCurveSample();
				nitroTorque[i].torque = torque[i].torque + metrics[(int)UpgradeEffect.NitroTorque];
				nitroTorque[i].rpm = torque[i].rpm;
			}

			result.nitroTorque = nitroTorque;
			result.nitroDuration = defaultNitroDuration * (1 + metrics[(int)UpgradeEffect.NitroDuration]);
			result.nitroCount = metrics[(int)UpgradeEffect.NitroTorque] > 0 ? 1 : 0;
		}
		else
		{
			result.nitroTorque = newCarDescr.engine.torqueCurveSamples;
			result.nitroDuration = 0;
			result.nitroCount = 0;
		}
		newCarDescr.frontTyre.frictionMultiplier = carDescr.frontTyre.frictionMultiplier * (1 + metrics[(int)UpgradeEffect.Grip]);
		newCarDescr.rearTyre.frictionMultiplier = carDescr.rearTyre.frictionMultiplier * (1 + metrics[(int)UpgradeEffect.Grip]);

		result.stockCarDescr = carDescr;
		result.carDescr = newCarDescr;
		return result;
	}

    public static Money GetPartPrice(NetworkModel.UpgradeCard card, string carName, bool isRaceCar, bool skipCarUpgrades = false)
    {
        return GetPartPrice ((UpgradeCategory)card.Category, (UpgradeGrade)card.Grade, carName, isRaceCar, skipCarUpgrades);
    }

	static Money GetPartPrice(List<NetworkModel.UpgradeCard> cards, string carName, bool isRaceCar, Money summ = null)
    {
		if (summ == null)
			summ = new Money ();
		for(int i = 0; i < cards.Count; i++)
			summ += GetPartPrice (cards[i], carName, isRaceCar, true);
		return summ;
    }

	public static Money GetPartsInstallPrice(UpgradeList upgrades, string carName, bool isRaceCar)
	{
		return GetPartsInstallPrice (upgrades.ToNetworkModel(), carName, isRaceCar);
	}
	public static Money GetPartsInstallPrice(NetworkModel.Upgrades upgrades, string carName, bool isRaceCar)
	{
		Money priceTuning = new Money ();
		priceTuning = GetPartPrice (upgrades.Drivetrain, carName, isRaceCar, priceTuning);
		priceTuning = GetPartPrice (upgrades.Engine, carName, isRaceCar, priceTuning);
		priceTuning = GetPartPrice (upgrades.Induction, carName, isRaceCar, priceTuning);
		priceTuning = GetPartPrice (upgrades.Intake, carName, isRaceCar, priceTuning);
		priceTuning = GetPartPrice (upgrades.Nitro, carName, isRaceCar, priceTuning);
		priceTuning = GetPartPrice (upgrades.Tires, carName, isRaceCar, priceTuning);
		priceTuning = GetPartPrice (upgrades.Weight, carName, isRaceCar, priceTuning);

		return priceTuning;
	}

	public static Money GetPartPrice(UpgradeCategory category, UpgradeGrade grade, string carName, bool isRaceCar, bool skipCarUpgrades = false)
	{
		CheckLoaded();

        if (grade == UpgradeGrade.Nothing)
            return new Money();

        InfoCarData.CarInfo carInfo = InfoCarData.instance.CarInfoByName(carName);
        string section = carInfo.carClass.ToString();
        float baseValue = upgradeBasePrice.GetValue(section, grade.ToString());
        float modValue = upgradeModPrice.GetValue(category.ToString(), "Mod");
        InfoCarData.CarInfo.Raiting r = isRaceCar ? carInfo.raceRaiting : carInfo.defaultRaiting;
        float minMaxClassRaiting = r.minMaxClassRaiting;
        float maxRaiting = r.maxRaiting;

        Money price = new Money(baseValue * modValue * maxRaiting / minMaxClassRaiting, 0);
        return price;
    }

    public static Money GetSystemPrice(UpgradeCategory category, string carName, bool isRaceCar)
    {
        CheckLoaded();

        InfoCarData.CarInfo carInfo = InfoCarData.instance.CarInfoByName(carName);
        string section = carInfo.carClass.ToString();
        float baseValue = upgradeBasePrice.GetValue(section, UpgradeGrade.Common.ToString());
        InfoCarData.CarInfo.Raiting r = isRaceCar ? carInfo.raceRaiting : carInfo.defaultRaiting;
        if (category == UpgradeCategory.Induction)
        {
            float withTurboRaiting = r.stockRaitingWithTurbo;
            int gold = (int)(0.08f * baseValue * withTurboRaiting / r.stockRaiting);
            return new Money(0, gold); 
        }
        if (category == UpgradeCategory.Nitro)
        {
            float withNitroRaiting = r.stockRaitingWithNitro;
            return new Money(3 * baseValue * withNitroRaiting / r.stockRaiting, 0); 
        }
        return new Money();
    }

	public static Money GetPartsInstallPriceFull(UpgradeList upgrades, string carName, bool isRaceCar)
    {
        Money priceTuning = new Money ();
		if(upgrades.turboCharged)
			priceTuning += GetSystemPrice (UpgradeCategory.Induction, carName, isRaceCar);
		if(upgrades.nitroSystem)
			priceTuning += GetSystemPrice (UpgradeCategory.Nitro, carName, isRaceCar);
		priceTuning += GetPartsInstallPrice(upgrades, carName, isRaceCar);
        return priceTuning;
    }

	public static System.DateTime GetPartInstallDate(UpgradeCategory category, UpgradeGrade grade, string carName)
	{
		return System.DateTime.Now.AddMinutes(1);
	}

	public static UpgradeGrade RandomUpgradeGrade()
	{
		return (UpgradeGrade)UnityEngine.Random.Range((int)UpgradeGrade.Common, (int)maxGrade+1);
	}

	public static UpgradeCategory RandomUpgradeCategory()
	{
		return (UpgradeCategory)UnityEngine.Random.Range((int)UpgradeCategory.Engine, (int)UpgradeCategory.Last);
	}

	public static Dictionary<TyreType,float> tyreCoeff = new Dictionary<TyreType,float>{
        {TyreType.Dry, 1f}, 
		{TyreType.Semi, 1.045f}, 
		{TyreType.Wet, 1.085f},
		{TyreType.Sport, 1f}};

	//Абсолютное сцепление
	public static float AbsoluteGrip(float tyreWidth, float tyreProfile, float discDiam, TyreType tyreType)
	{
		float wheel_diam = WheelDiam(tyreWidth, tyreProfile, discDiam);
		return tyreWidth * wheel_diam * tyreCoeff[tyreType];
	}

	static float WheelDiam(float tyreWidth, float tyreProfile, float discDiam)
	{
		return discDiam * 0.0254f + 2 * tyreProfile * 0.01f * (tyreWidth * 0.001f);
	}

	public static Dictionary<GearType, float> driveCoeff = new Dictionary<GearType, float>
	{
		{ GearType.Front, 0.8f }, 
		{ GearType.Rear, 0.6f }, 
		{ GearType.Wheel4, 1f },
		{ GearType.Wheel6, 1f }
	};

	public static int GripGUI(CarDesc descr)
	{
		float minGrip = AbsoluteGrip(195, 30, 16, TyreType.Dry);
		float maxGrip = AbsoluteGrip(425, 80, 36, TyreType.Wet);
		float curGrip = descr.rearTyre.frictionMultiplier;
		float absGrip = AbsoluteGrip(descr.rearTyre.width, descr.rearTyre.profile, descr.rearTyre.discDiam, descr.rearTyre.tyreType);
		float offset = Mathf.Ceil((absGrip - minGrip) / (maxGrip - minGrip) * 100);
		offset = (offset + 12) * 13 * driveCoeff[descr.transmission.gearType] * curGrip;
		return offset > 1 ? (int)offset : 1;
	}

	public static float defaultNitroDuration = 3.0f;
	[NonSerialized]
	public static int defaultNitroCount = 0;
	public static float defaultGrip = 1;
	
	public static float GetAdditionGripByWheelTerm(string carName, float wheelTerm, float quotaMult = 1)
	{
		if (share == null || quota == null)
			ReloadTables();

		float effectValue = GetShareEffect(UpgradeCategory.Tires, UpgradeEffect.Grip);
		float quotaValue = quota.GetValue(carName, UpgradeEffect.Grip.ToString()) * quotaMult;
		
		return defaultGrip * wheelTerm * effectValue * quotaValue;
	}

	private static float[] upgradeEffects_preallock = new float[(int)UpgradeEffect.Last];
	private static float[] upgradeFactor_preallock = new float[(int)UpgradeEffect.Last];

	public static UpgradeGrade maxGrade = UpgradeGrade.Pro;
	public static UpgradeGrade minGrade = UpgradeGrade.Nothing;

    static bool HasUpgrades(List<NetworkModel.UpgradeCard> upgrades)
    {
        for (int i = 0; i < upgrades.Count; i++)
        {
            if (upgrades[i].Grade != (int)UpgradeGrade.Nothing)
                return true;
        }
        return false;
    }
        
    public static bool CarHasUpgrades(NetworkModel.Car car)
    {
        var upgrades = car.Upgrades;
        if (!upgrades.RaceMod)
        {
            if (upgrades.NitroSystem ||
                (upgrades.TurboCharged &&
                    !GameAssetLoader.Instance.PelvaLixInfo(car.Model).isTC))
                return true;
        }
        return HasUpgrades(upgrades.Drivetrain)
                || HasUpgrades(upgrades.Engine)
                || HasUpgrades(upgrades.Induction)
                || HasUpgrades(upgrades.Intake)
                || HasUpgrades(upgrades.Tires)
                || HasUpgrades(upgrades.Nitro)
                || HasUpgrades(upgrades.Weight);
    }
		
	public static UpgradeGrade GetAvailableUpgrade(UpgradeCategory category)
    {
        if (Settings.Instance.currentCar == null)
            return UpgradeGrade.Nothing;
		
		string carName = Settings.Instance.currentCar.Model;
		bool isRaceCar = Settings.Instance.currentCar.Upgrades.RaceMod;
        UpgradeList upgrades = new UpgradeList(Settings.Instance.currentCar.Upgrades);
		UpgradeGrade minUpgrade = upgrades.MinGrade(category);
		Dictionary<UpgradeCategory, Dictionary<UpgradeGrade, int>> free_cards = Settings.Instance.GetFreeUpgradeCardsByClass(InfoCarData.CurrentCarClass().ToString());
		Dictionary<UpgradeGrade, int> cards = free_cards[category];
		UpgradeGrade availableGrade = UpgradeGrade.Nothing;

		bool isTurboUpgradeCategory = category == UpgradeCategory.Induction;
		bool isNitroUpgradeCategory = category == UpgradeCategory.Nitro;
		bool hasNitroInCar = new UpgradeList (Settings.Instance.currentCar.Upgrades).nitroSystem;
		bool hasTurboInCar = new UpgradeList (Settings.Instance.currentCar.Upgrades).turboCharged;

		if ((isTurboUpgradeCategory && !hasTurboInCar) || (isNitroUpgradeCategory && !hasNitroInCar))
        {
            Money turboPrice = GetSystemPrice(category, carName, isRaceCar);
            if(turboPrice.CanIbuyIt())
                return UpgradeGrade.Common;
            else
                return UpgradeGrade.Nothing;
        }

        Dictionary<UpgradeGrade, int> three_cards = Settings.Instance.premiumCards[category];
        for (UpgradeGrade u = UpgradeGrade.Silver; u >= LessPremiumUpgrade; u--)
		{
			int count = 0;
			if(three_cards.TryGetValue(u, out count) && count > 0)
			{
				availableGrade = u;
				break;
			}
		}
		
		if (availableGrade == UpgradeGrade.Nothing)
		{
			for (UpgradeGrade u = UpgradeGrade.Silver; u > minUpgrade; u--) 
			{
				int count = 0;
				if (cards.TryGetValue (u, out count) && count > 0) {
					Money gradePrice = GetPartPrice (category, u, carName, upgrades.raceMod, false);

					if (gradePrice.CanIbuyIt ()) {
						availableGrade = u;
						break;
					}
				}
			}
		}
		
		return availableGrade;
	}
	
	public static UpgradeGrade GetMaxAvailableUpgrade()
	{
		UpgradeGrade max = UpgradeGrade.Nothing;
		for (UpgradeCategory c = UpgradeCategory.Engine; c < UpgradeCategory.Last; c++) 
		{
			UpgradeGrade g = GetAvailableUpgrade(c);
			if (g > max)
				max = g;
		}
		return max;
	}

    static void UpgradeCardsList(List<NetworkModel.UpgradeCard> cards, int elemsCount, UpgradeCategory cat, UpgradeGrade grade = UpgradeGrade.Nothing)
    {
        while(cards.Count < elemsCount)
        {
            cards.Add(new NetworkModel.UpgradeCard((int)cat, (int)grade));
        }
    }

    public static void Convert2Race(NetworkModel.Upgrades model)
    {
        model.RaceMod = true;
        UpgradeCardsList(model.Engine, UpgradeList.maxRaceUpgrades, UpgradeCategory.Engine);
        UpgradeCardsList(model.Induction, UpgradeList.maxRaceUpgrades, UpgradeCategory.Induction);
        UpgradeCardsList(model.Intake, UpgradeList.maxRaceUpgrades, UpgradeCategory.Intake);
        UpgradeCardsList(model.Drivetrain, UpgradeList.maxRaceUpgrades, UpgradeCategory.Drivetrain);
        UpgradeCardsList(model.Tires, UpgradeList.maxRaceUpgrades, UpgradeCategory.Tires);
        UpgradeCardsList(model.Weight, UpgradeList.maxRaceUpgrades, UpgradeCategory.Weight);
        UpgradeCardsList(model.Nitro, UpgradeList.maxRaceUpgrades, UpgradeCategory.Nitro);
    }

	public static bool isUpgradable(UpgradeGrade grade)
	{
		return grade < UpgradeGrade.Race;
	}

	public static int NeedForUpgradeValue(UpgradeGrade grade)  //THIS is power for upgrade 20 5 per card
	{
		if (!isUpgradable(grade))
			return 0;

		int count = 0;

        switch (grade)
		{
			case UpgradeGrade.Common:
				count = 20;
				break;
			case UpgradeGrade.Uncommon:
				count = 80;
				break;
			case UpgradeGrade.Street:
				count = 320;
				break;
		}
		
		return count;
	}
	
	public static int AddForUsingUpgradeValue(UpgradeGrade grade) //THIS is power for upgradeCard
	{
		int count = 0;
		
		switch (grade)
		{
		case UpgradeGrade.Common:
			count = 5;
			break;
		case UpgradeGrade.Uncommon:
			count = 20;
			break;
		case UpgradeGrade.Street:
			count = 80;
			break;
        case UpgradeGrade.Race:
        case UpgradeGrade.Pro:
        case UpgradeGrade.Prototype:
        case UpgradeGrade.Silver:
            count = 320;
            break;
        default:
			Debug.LogError(grade + " type not found!");
			return count;
		}
		
		return count;
	}

	public static long GetTimeForUpgrade(InfoCarData.CarClass carClass, UpgradeGrade grade)
    {
        if (!isUpgradable(grade))
            return 0;

        int sec = 1;
        int min = 60 * sec;
        int hour = 60 * min;

        switch (grade)
        {
            case UpgradeGrade.Common:
                {
                    switch (carClass)
                    {
                        case InfoCarData.CarClass.Chapter1: return 5 * min;
                        case InfoCarData.CarClass.Chapter2: return 15 * min;
                        case InfoCarData.CarClass.Chapter3: return 30 * min;
                        case InfoCarData.CarClass.Chapter4: return 1 * hour;
                        case InfoCarData.CarClass.Chapter5: return 2 * hour;
                    }
                }
                break;
            case UpgradeGrade.Uncommon:
                {
                    switch (carClass)
                    {
                        case InfoCarData.CarClass.Chapter1: return 30 * min;
                        case InfoCarData.CarClass.Chapter2: return 1 * hour;
                        case InfoCarData.CarClass.Chapter3: return 2 * hour;
                        case InfoCarData.CarClass.Chapter4: return 4 * hour;
                        case InfoCarData.CarClass.Chapter5: return 8 * hour;
                    }
                }
                break;
            case UpgradeGrade.Street:
                {
                    switch (carClass)
                    {
                        case InfoCarData.CarClass.Chapter1: return 2 * hour;
                        case InfoCarData.CarClass.Chapter2: return 4 * hour;
                        case InfoCarData.CarClass.Chapter3: return 8 * hour;
                        case InfoCarData.CarClass.Chapter4: return 12 * hour;
                        case InfoCarData.CarClass.Chapter5: return 16 * hour;
                    }
                }
                break;
        }
        return 0;
    }

}
