/*
 * Supplies game tuning values, each read again from PluginManager's remote parameters on every
 * access and falling back to a built-in default. Each numeric or boolean getter works the same
 * way: when PluginManager.IsPluginManagerReady is true it parses the remote string, and any
 * exception from the lookup or the parse is swallowed so that the default is returned. The two
 * string getters have no try block and accept any non-empty remote value. Nothing is cached, so a
 * value read before the plugin is ready can differ from one read later in the same session.
 */
using UnityEngine;

public class ParametersFromConfig
{

	//на игру
    public static int GAME_START_ENERGY{
		// The remote key is the property name with a leading underscore; from
		// PRIZE_FOR_REFILL_WITH_DIAMONDS onward the keys are "_GAME_" plus the property name
		// instead.
		get {
			// A missing key gives int.Parse a null, and a value like "abc" or "12.5" fails to
			// parse. Each of these throws, and the catch turns it into the default of 10.
			try{
				if(PluginManager.IsPluginManagerReady){
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_START_ENERGY"));
				}
			}
			catch(System.Exception ){
			}
			// Also reached when the plugin is not ready yet, without any lookup being attempted.
			return 10;
		}
	}
    public static int GAME_ENERGY_INCREASE_INTERVAL_IN_SEC
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_ENERGY_INCREASE_INTERVAL_IN_SEC"));
				}
			}
			catch(System.Exception )
			{
			}
			// Negative or zero remote values parse successfully and are returned as they are,
			// because no getter in this class checks ranges.
			return 120;
		}
	}
    public static int GAME_ENERGY_INCREASE_INTERVAL_IN_SEC_IF_NO_VIDEO
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_ENERGY_INCREASE_INTERVAL_IN_SEC_IF_NO_VIDEO"));
				}
			}
			catch(System.Exception )
			{
			}
			return 60;
		}
	}
    public static int GAME_NEW_MISSIONS_INTERVAL_IN_MIN
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_NEW_MISSIONS_INTERVAL_IN_MIN"));
				}
			}
			catch(System.Exception )
			{
			}
			return 480;
		}
	}
    public static int PRIZE_FOR_REFILL_WITH_DIAMONDS
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					// The key here is not the property name with an underscore. It adds "_GAME_"
					// in front of it, like every key after this one.
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_PRIZE_FOR_REFILL_WITH_DIAMONDS"));
				}
			}
			catch(System.Exception )
			{
			}
			return 100;
		}
	}
    public static int NUMBER_OF_BALLS_REFILL_BY_DIAMONDS
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_NUMBER_OF_BALLS_REFILL_BY_DIAMONDS"));
				}
			}
			catch(System.Exception )
			{
			}
			return 5;
		}
	}
    public static int NUMBER_OF_BALLS_REFILL_BY_VIDEO
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_NUMBER_OF_BALLS_REFILL_BY_VIDEO"));
				}
			}
			catch(System.Exception )
			{
			}
			return 10;
		}
	}
    public static bool SHOW_REFILL_BY_VIDEO
	{
		get
		{
			// bool.Parse accepts only "True" or "False" in any letter case, with surrounding
			// whitespace allowed. Values such as "1", "yes" or a missing key throw, which leaves
			// the flag false.
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return bool.Parse(PluginManager.GetRemoteParameter("_GAME_SHOW_REFILL_BY_VIDEO"));
				}
			}
			catch(System.Exception )
			{
			}
			return false;
		}
	}
    public static int AVAILABLE_MISSION_SKIP_WATCH_AD_COUNTER {
		get {
			try {
				if (PluginManager.IsPluginManagerReady) {
					return int.Parse (PluginManager.GetRemoteParameter ("_GAME_AVAILABLE_MISSION_SKIP_WATCH_AD_COUNTER"));
				}
			} catch (System.Exception) {
			}
			return 1;
		}
	}
    public static bool SHOW_REFILL_BY_DIAMONDS
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return bool.Parse(PluginManager.GetRemoteParameter("_GAME_SHOW_REFILL_BY_DIAMONDS"));
				}
			}
			catch(System.Exception )
			{
			}
			return false;
		}
	}
    public static bool SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return bool.Parse(PluginManager.GetRemoteParameter("_GAME_SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO"));
				}
			}
			catch(System.Exception )
			{
			}
			return false;
		}
	}
    public static bool SHOW_ADD_DIAMONDS_BY_VIDEO
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return bool.Parse(PluginManager.GetRemoteParameter("_GAME_SHOW_ADD_DIAMONDS_BY_VIDEO"));
				}
			}
			catch(System.Exception )
			{
			}
			return false;
		}
	}
    public static string GAME_TIME_SERVER_URL{
		get {
			// Unlike the parsed getters, this one has no try block, and a non-empty remote string
			// is returned without any format check.
			if(PluginManager.IsPluginManagerReady){
				var result = PluginManager.GetRemoteParameter("_GAME_TIME_SERVER_URL");
				if(!string.IsNullOrEmpty(result) ){
					return result;
				}
			}
			// Used both when the plugin is not ready and when the remote value is null or empty.
			return "http://timeserver.example/date.php";
		}
	}

    public static int GAME_CONTINUE_FROM_CHECKPOINT_BOARD_TIME_IN_SEC
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_CONTINUE_FROM_CHECKPOINT_BOARD_TIME_IN_SEC"));
				}
			}
			catch(System.Exception )
			{
			}
			return 4;
		}
	}

    public static int GAME_CONTINUE_FROM_CHECKPOINT_VIDEOAD_INTERWAL
    {
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_CONTINUE_FROM_CHECKPOINT_VIDEOAD_INTERVAL"));
				}
			}
			catch(System.Exception )
			{
			}
			return 3;
		}
	}
    public static bool SHOW_RATE_ME_POPUP
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return bool.Parse(PluginManager.GetRemoteParameter("_GAME_SHOW_RATE_ME_POPUP"));
				}
			}
			catch(System.Exception )
			{
			}
			return false;
		}
	}
    public static bool SHOW_SHARE_BUTTON
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return bool.Parse(PluginManager.GetRemoteParameter("_GAME_SHOW_SHARE_BUTTON"));
				}
			}
			catch(System.Exception )
			{
			}
			return false;
		}
	}
    public static string GAME_SHOW_GAMEOVER_AD_ON_LIVES
	{
		get
		{				
			// The value is returned as raw text and is neither split nor validated. Callers parse
			// the ';'-separated string themselves, and the default has that same form.
			if(PluginManager.IsPluginManagerReady)
			{
				var result = PluginManager.GetRemoteParameter("_GAME_SHOW_GAMEOVER_AD_ON_LIVES");
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                    
                }
			}
            return "3;7";
		}
	}
    public static bool SHOW_THIS_TIME_ON_US
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return bool.Parse(PluginManager.GetRemoteParameter("_GAME_SHOW_THIS_TIME_ON_US"));
				}
			}
			catch(System.Exception )
			{
			}
			return false;
		}
	}
    public static int WAIT_FOR_MISSIONS_SERVER_TIME_SEC
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_WAIT_FOR_MISSIONS_SERVER_TIME_SEC"));
				}
			}
			catch(System.Exception )
			{
			}
			return 10;
		}
	}
    public static int HEARTS_AMOUNT_FOR_VIDEO_WATCH
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_HEARTS_AMOUNT_FOR_VIDEO_WATCH"));
				}
			}
			catch(System.Exception )
			{
			}
			return 3;
		}
	}
    public static int VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY
    {
        get
        {
            try
            {
                if (PluginManager.IsPluginManagerReady)
                {
                    // A remote "0" is returned as 0 rather than the default 1, because only a
                    // failed lookup or parse falls back.
                    return int.Parse(PluginManager.GetRemoteParameter("_GAME_VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY"));
                }
            }
            catch (System.Exception)
            {
            }
            return 1;
        }
    }
    public static int DAILY_FREE_HEARTS
	{
		get
		{
			try
			{
				if(PluginManager.IsPluginManagerReady)
				{
					// This returns the configured amount only. Nothing here tracks days or how
					// much has already been granted.
					return int.Parse(PluginManager.GetRemoteParameter("_GAME_DAILY_FREE_HEARTS"));
				}
			}
			catch(System.Exception )
			{
			}
			return 3;
		}
	}
    public static int MAX_REVIVES_PER_ONE_GAME
    {
        get
        {
            try
            {
                if (PluginManager.IsPluginManagerReady)
                {
                    return int.Parse(PluginManager.GetRemoteParameter("_GAME_MAX_REVIVES_PER_ONE_GAME"));
                }
            }
            catch (System.Exception)
            {
            }
            // This default applies until the plugin reports ready. Early reads in a session can
            // therefore return 10 even when the remote value differs.
            return 10;
        }
    }
}
