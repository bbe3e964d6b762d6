/*
 * Static stamina system stored in two store balances. Stamina holds the points. StaminaTime holds
 * the start of regeneration as seconds since STAMINA_TIME_ZERO, with 0 meaning no timer is
 * running. _value caches the points, with -1 meaning not loaded yet. Premium mode is saved as the
 * presence of a key and sets stamina to int.MaxValue. In that mode adding and using stamina do
 * nothing.
 */
using System;
using UnityEngine;

public class Stamina 
{
	public const int MaxStamina = 6;
	private const int UNLIMITED_STAMINA_VALUE = int.MaxValue;
	private const string PREMIUM_MODE_KEY = "PremiumMode";

	public static DateTime STAMINA_TIME_ZERO = new DateTime(2000, 1, 1);
	public static TimeSpan GenerationDelay = new TimeSpan(0, 10, 0); //10 minutes to generate 1 stamina
	
	private static int _value = -1;
	private static bool? _isPremiumMode = null;

	public delegate void OnValueChanged();
	public static event OnValueChanged OnPremiumStatusChanged;

	public static bool IsPremiumMode 
	{
		get { 
			// Read from storage once, then cached; the setter keeps the cache in step.
			if (_isPremiumMode == null)
				_isPremiumMode = !string.IsNullOrEmpty(Soomla.KeyValueStorage.GetValue(PREMIUM_MODE_KEY));

			return _isPremiumMode.Value;
		}

		set {
			if (value) 
			{
				Soomla.KeyValueStorage.SetValue(PREMIUM_MODE_KEY, "1");
				_value = UNLIMITED_STAMINA_VALUE;
			}
			else
			{
				Soomla.KeyValueStorage.DeleteKeyValue(PREMIUM_MODE_KEY);
				_value = MaxStamina;
			}

			_isPremiumMode = value;
			// Switching mode clears the regeneration timer and sets the store balance to the new
			// value.
			StoreGoods.Stamina.ResetBalance(_value);
			StoreGoods.StaminaTime.ResetBalance(0);
			
			if (OnPremiumStatusChanged != null)
				OnPremiumStatusChanged();
		}
	}

	public static int Value {
		get {
			if (_value == -1)
				_value = StoreGoods.Stamina.GetBalance();

			// Empty with no timer running counts as a fresh start and refills to the maximum.
			if (_value == 0 && StoreGoods.StaminaTime.GetBalance() == 0)
				AddStamina(MaxStamina);

			if (_value < MaxStamina)
				AddGeneratedStamina ();

			return _value;
		}
	}

	#region Public methods
	public static void AddStamina(int amount = 1)
	{
		if (IsPremiumMode)
			return;

		_value += amount;
		StoreGoods.Stamina.Give(amount);
	}

    public static void UseStamina(int amount = 1)
	{
		if (IsPremiumMode)
			return;
		
		StoreGoods.Stamina.Take(amount);
		_value -= amount;

		if (_value < MaxStamina)
		{
			// A zero duration here means no timer is running yet.
			if (GetRegenerationTime().Ticks == 0)
			{
				//timer was not running yet, so start a new one
				if (Singleton<NetworkTime>.Instance.Now.Year != 1)
					StoreGoods.StaminaTime.ResetBalance((int)(Singleton<NetworkTime>.Instance.Now - STAMINA_TIME_ZERO).TotalSeconds);
			}
		}
	}
	#endregion

	#region Private methods
	private static void AddGeneratedStamina()
	{
		TimeSpan timePassed = GetRegenerationTime();
		if (timePassed.Ticks == 0)
			return;
		
		// Whole points earned so far. For example, 35 minutes with a 10-minute delay gives 3.
		int generatedStamina = (int)(timePassed.TotalSeconds / GenerationDelay.TotalSeconds);
		if (generatedStamina == 0)
			return;
		
		int currentStamina = _value;
		int remainingSeconds = 0;
		
		// If the player is still below max afterwards, the timer start is moved forward by the
		// time used. With 2 points and 35 minutes passed, 3 points are used, and the leftover 5
		// minutes make the new start "now minus 5 minutes". Otherwise remainingSeconds stays 0 and
		// the timer stops.
		if (generatedStamina < (MaxStamina-currentStamina))
		{
			//1 more stamina point can be generated, so store remaining time which is not sufficient to generate stamina, and will be used next time
			timePassed = timePassed.Subtract(new TimeSpan(generatedStamina * GenerationDelay.Ticks));
			remainingSeconds = (int)(Singleton<NetworkTime>.Instance.Now - timePassed - STAMINA_TIME_ZERO).TotalSeconds;
		}
		StoreGoods.StaminaTime.ResetBalance(remainingSeconds);
		
		// The grant is capped at the points missing below MaxStamina.
		int giveableStamina = Mathf.Clamp(generatedStamina, 0, MaxStamina-currentStamina);
		_value += giveableStamina;
		StoreGoods.Stamina.Give(giveableStamina);
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "CurrencyStamina", giveableStamina, "collected", string.Empty);
	}

	// returns zero seconds if no more stamina is generateable
	public static TimeSpan GetRegenerationTime()
	{
		int generateStartedSeconds = StoreGoods.StaminaTime.GetBalance();
		// No timer running, or network time not available: returns zero.
		if (generateStartedSeconds == 0 || Singleton<NetworkTime>.Instance.Now.Year == 1)
			return new TimeSpan();
		
		DateTime startedTime = STAMINA_TIME_ZERO.AddSeconds(generateStartedSeconds);
		return Singleton<NetworkTime>.Instance.Now - startedTime;
	}
	#endregion

	public static void OnNetworkTimeUpdated()
	{
		// Starts a regeneration timer that could not be started while network time was
		// unavailable.
		if (_value < MaxStamina && StoreGoods.StaminaTime.GetBalance() == 0) 
			StoreGoods.StaminaTime.ResetBalance((int)(Singleton<NetworkTime>.Instance.Now - STAMINA_TIME_ZERO).TotalSeconds);
	}
}
