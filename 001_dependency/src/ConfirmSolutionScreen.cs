/*
 * Popup for a non-forced support solution, which must be placed in the static solution before the
 * popup is pushed. OK applies it, while Cancel drops the pending request id so it is not offered
 * again; both clear the static.
 */
using NetworkModel.Support;
using UnityEngine;

public class ConfirmSolutionScreen : IScreen
{
	[SerializeField]
	private UIButton ok;
	[SerializeField]
	private UIButton cancel;
	[SerializeField]
	private UILabel message;

	public static Solution solution { get; set; }

	private void Awake()
	{
		ok.AddOnClick(new EventDelegate(OnOk));
		cancel.AddOnClick(new EventDelegate(OnCancel));
	}

	public override void OnPush()
	{
		base.OnPush();

		if (solution.Message != null)
		{
			message.text = solution.Message;
		}
		else
		{
			message.text = string.Empty;
		}
	}

	private void OnOk()
	{
		ScreenController.instance.PopScreen(1);
		SupportRequest.ApplySolution(solution);
		solution = null;
	}

	private void OnCancel()
	{
		ScreenController.instance.PopScreen(1);
		Settings.Instance.profile.ServiceData.RequestId = null;
		solution = null;
	}
}
