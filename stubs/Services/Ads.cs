// Stands in for the Supersonic (ironSource) ad network SDK: its start is reported.
using UnityEngine;

public class Supersonic
{
	public static readonly Supersonic Agent = new Supersonic();

	public void start()
	{
		Engine.Report("Ads: start");
	}
}
