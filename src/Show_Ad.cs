using UnityEngine;
using DraroTra;

public class Show_Ad : MonoBehaviour
{
	public static Show_Ad instance;
	public static int kol = 5;

	public int kolPlay;
	public int kolNext;
	public int count = 3;

	void Awake()
	{
		instance = this;
	}

	public void Ad()
	{
		if (PlayerPrefs.HasKey("noads"))
		{
			print("dev:You are buy no ads.");
			return;
		}

		kol += 1;

		if (kol >= count)
		{
			kol = 0;
			print("ShowAd");
			Chartboost.showInterstitial();
		}
	}

	public void AdPlay()
	{
		kolPlay += 1;

		if (kolPlay >= 1)
		{
			kolPlay = 0;
			print("ShowPlayAd");
			Chartboost.showInterstitial();
		}
	}

	public void AdNext()
	{
		kolNext += 1;

		print("dev:levelCounter=" + kolNext);

		if (kolNext >= 5)
		{
			kolNext = 0;
			Chartboost.showVideoInterAd();
		}
		else
		{
			Chartboost.showInterstitial();
		}
	}

}
