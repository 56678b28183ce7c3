using Newtonsoft.Json;

/// <summary>
/// Holds the server address and the last reply of each kind, read from the server's JSON into the
/// classes of DataSnapShot.cs.
/// </summary>
public class RunGameData
{
	private static RunGameData _instance = new RunGameData();

	public static RunGameData Instance { get { return _instance; } }

	// {0} is the endpoint name, e.g. "json_run_config".
	public string urlPrefix = GameConfig.urlPrefix;

	public ResultFlag resultFlag;
	public RunUserData userData;
	public UserInventoryListObj userInventoryListObj;
	public SingleListObj singleListObj;
	public MultiRoomListObj multiRoomListObj;
	public RunConfigData configData;

	public void ConvertResultFlag(string json)
	{
		resultFlag = JsonConvert.DeserializeObject<ResultFlag>(json);
	}

	public void ConvertUserData(string json)
	{
		userData = JsonConvert.DeserializeObject<RunUserData>(json);
	}

	public void ConvertDataUserInventoryList(string json)
	{
		userInventoryListObj = JsonConvert.DeserializeObject<UserInventoryListObj>(json);
	}

	public void ConvertDataSingleList(string json)
	{
		singleListObj = JsonConvert.DeserializeObject<SingleListObj>(json);
	}

	public void ConvertDataMultiRoomList(string json)
	{
		multiRoomListObj = JsonConvert.DeserializeObject<MultiRoomListObj>(json);
	}

	public void ConvertConfigData(string json)
	{
		configData = JsonConvert.DeserializeObject<RunConfigData>(json);
	}
}
