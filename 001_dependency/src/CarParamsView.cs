using PelvaLix;
using UnityEngine;

// Shows the car's peak power (hp), peak torque and weight; where the new description differs, the new value follows
// the stock one. The descriptions are copied when set, so the car may be destroyed afterwards.
public class CarParamsView : MonoBehaviour
{
	public UILabel powerLabel;
	public UILabel torqueLabel;
	public UILabel weightLabel;

	CarDesc stock;
	CarDesc upgraded;

	public Car carDesc
	{
		set
		{
			stock = Copy(value);
			Repaint();
		}
	}

	public Car newCarDesc
	{
		set { upgraded = Copy(value); }
	}

	static CarDesc Copy(Car car)
	{
		if (!car)
			return null;
		var desc = new CarDesc();
		desc.CopyFrom(car.carDesc);
		return desc;
	}

	static float Power(CarDesc desc)
	{
		float power = 0;
		foreach (var s in desc.engine.torqueCurveSamples)
			power = Mathf.Max(power, s.torque * s.rpm / 7121f);
		return power;
	}

	static float Torque(CarDesc desc)
	{
		float torque = 0;
		foreach (var s in desc.engine.torqueCurveSamples)
			torque = Mathf.Max(torque, s.torque);
		return torque;
	}

	static string Show(CarDesc a, CarDesc b, System.Func<CarDesc, float> value)
	{
		if (a == null)
			return string.Empty;
		int first = Mathf.RoundToInt(value(a));
		int next = b == null ? first : Mathf.RoundToInt(value(b));
		return next == first ? first.ToString() : first + " > " + next;
	}

	public void Repaint()
	{
		powerLabel.text = Show(stock, upgraded, Power);
		torqueLabel.text = Show(stock, upgraded, Torque);
		weightLabel.text = Show(stock, upgraded, d => d.weight.mass);
	}
}
