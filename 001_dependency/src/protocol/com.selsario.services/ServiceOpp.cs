/*
 * Operation codes sent as MessageWrap's Opp, field 2, as 32-bit ints.
 */
namespace com.selsario.services
{
	public enum ServiceOpp
	{
		SupportRequest = 1,
		StatusCheck = 2,
		SolutionCheck = 3,
		AdvertisingInfo = 4,
	}
}
