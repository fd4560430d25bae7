// Plain stand-in for the game's lane-keeping steering (no steering is computed): it holds its
// place on the track, its stats and whether it lets the car drift.
public class TrackSteering : CarController
{
	public RaceStats.CarStats stats;
	public CachedSpline.SplinePosition positionOnTrack;
	public bool driftMode;

	public void SetDriftMode(bool state)
	{
		driftMode = state;
	}
}
