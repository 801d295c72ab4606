/*
 * Origin of a dispense job, stored in the job's Origin property. Unknown has value zero, which is
 * the default.
 */
namespace JaltaVan.Mix2WinNext.Entities.Dispense
{
	public enum DispenseFlows
	{
		Unknown,
		Brand,
		CreateColor,
		CustomizedColor,
		History,
		OwnColors,
		Spectro,
		Undercoat,
		ManualTinting,
		DispenseRequestsCarma,
		DispenseRequestsThirdParty,
		ExternalDispense,
		Manual,
		UdcpSeparated
	}
}
