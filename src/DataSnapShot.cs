/*
 * Plain data holders with public fields and no behaviour, shaped after server replies about users,
 * inventory, rooms and single-play spots. Lists come in three layers: an outer object holds an
 * array of entries, and each entry wraps one record in a field named list. RandomEggSpawner reads
 * SingleListObj this way, and RoomBanner and RandomEggSpawner branch on ResultFlag's result_flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RunUserData
{
	public int pridx;
	public string device_id;
	public string user_id;
	public string nicknm;
	public string facebook_id;
	public int boost_1;
	public int boost_2;
	public int boost_3;
	public int boost_4;
	public int boost_5;
	public int max_heart;
	public int heart;
	public int coin;
	public int point;
	public string exitdate;
	public int daycnt;
	public int invite_cnt;
	public int payment_cnt;
	public int game_charcter;
	public string user_image;
	public int event_code;
	
}


public class RunUserCharData
{
	public int user_login_tp;
	public string facebook_id;
	public string nicknm;
	public string user_image;
}


public class RunConfigData
{
	public int single_limit;
}

public class UserInventory {
	public int pridx;
	public string device_id;
	public string user_id;
	public string category_code;
	public string instance_id;
	public string display_name;
	public string display_desc;
	public string item_image;
	public string used_yn;
	
}

public class UserInventoryList {
	
	public UserInventory list;
}

public class UserInventoryListObj {
	
	public UserInventoryList[] lists;
}




public class MultiRoom {
	public string room_code;
	public string room_name;
	public string start_date;
	public string end_date;
	public string big_image;
	public string max_player;
	public string content;
	public string category_code;
	public string latitude;
	public string longitude;
	public string locate;
}

public class MultiRoomList {
	public MultiRoom list;
}

public class MultiRoomListObj {
	
	public MultiRoomList[] lists;
}




/// <summary>
/// Coordinates arrive as strings; RandomEggSpawner parses them with the invariant culture and
/// parses id as an int.
/// </summary>
public class Single {
	public string id;
	public string category_code;
	public string latitude;
	public string longitude;
}

public class SingleList {
	public Single list;
}

public class SingleListObj {
	
	public SingleList[] lists;
}



public class ResultFlag
{
	/// <summary>
	/// The callers in this document compare it against single letters such as "N", "Y" and "O".
	/// </summary>
	public string result_flag;
	public string result_message;
}

public class ResultCode
{
	public int result_code;
}

public class ErrCode
{
	public int code;
	public string msg;
}
