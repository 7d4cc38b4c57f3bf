// Stands in for the game's server: tutorial.completedStep (stores the step; the last step grants a
// reward once) and tutorial.skip.
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		void AddTutorialCommands()
		{
			On("tutorial.completedStep", (c, p) =>
			{
				JObject user = Me(c);
				JObject tutorial = (JObject)user["tutorial"];
				int step = Int(p, "step");
				if (step <= 0)
					throw new ServerException("invalidStep");
				if (step > (int)tutorial["lastCompletedStep"])
					tutorial["lastCompletedStep"] = step;
				var result = new JObject();
				JToken reward = Settings["tutorialReward"];
				if (reward != null && step >= Int(reward, "step") && !(bool)tutorial["receivedReward"])
				{
					tutorial["receivedReward"] = true;
					result["reward"] = GrantReward(user, reward["reward"]);
				}
				return result;
			});
			On("tutorial.skip", (c, p) =>
			{
				Me(c)["tutorial"]["skipped"] = true;
				return true;
			});
		}
	}
}
