/*
 * Spawns one AR obstacle by trying a chain of pool requests until one gives an instance. It tries
 * the requested type, then the premade choice, then a random type allowed by the landscape, and
 * finally a random or "most available" pool. The obstacle is then reconfigured for the landscape,
 * initialized and added to m_obstacles. If the final type matches the premade choice, its animator
 * speed follows the current speed. An avoid tutorial may also be shown.
 */
using UnityEngine;

/// <summary>
/// AR Implementation of the <see cref="REObstaclesManager"/>.
/// </summary>
public class ARObstaclesManager : REObstaclesManager
{
    /// <summary>
    /// The different obstacle types available in AR.
    /// </summary>
    public enum ObstacleTypes
    {
        WOOD = 0,
        ROCK = 1,
        PLANT = 2,
        WOOD_SPIKES = 5,
        ICE_SPIKES = 6,
        BUBBLE = 7,
        HAMMER = 9,
        AXE = 10,
        BIRD = 11
    }

    /// <summary>
    /// Both values are indices into m_tutorialsToTrigger.
    /// </summary>
    public int m_avoidObstaclesTutoIdx = 0;
    public int m_avoidPlantTutoIdx = 1;


    /// <summary>
    /// Spawn an obstacle.
    /// </summary>
    /// <param name="obstacleToSpawn">Obstacle's spawning information.</param>
    /// <returns>True if the obstacle has correctly been spawned.</returns>
    protected override bool SpawnObstacle(ObstacleToSpawn obstacleToSpawn)
    {
        RELevelConfig levelConfig = Singleton<RELevelConfig>.Instance;

        ARLandscapeInfo landscapeInfo = levelConfig.GetLandscapeInfo(obstacleToSpawn.landscapeID) as ARLandscapeInfo;

        REObstacle obstacle = null;

        // A negative chosen type means no type was requested, so the premade and random fallbacks
        // below are used.
        if (obstacleToSpawn.chosenObstacleType > -1)
        {
            obstacle = Singleton<REPoolsManager>.Instance.GetObstacle(obstacleToSpawn.chosenObstacleType);
        }

        int obstacleChoice = obstacleToSpawn.chosenObstacleType;

        if (obstacle == null)
        {
            obstacleChoice = obstacleToSpawn.premadeChoice;

            if (obstacleChoice < 0)
            {
                // A negative result here falls through to the unrestricted random pick.
                obstacleChoice = landscapeInfo.GetRandomAllowedObstacle();
            }

            if (obstacleChoice < 0)
            {
                // The integer overload of Random.Range excludes its maximum. With 11 types, for
                // example, the choice is 0 to 10.
                obstacleChoice = UnityEngine.Random.Range(0, m_obstaclesTypesCnt);

                obstacle = Singleton<REPoolsManager>.Instance.GetObstacle(obstacleChoice);

                if (obstacle == null)
                {
                    // If the randomly chosen pool is empty, any pool that still has an instance is
                    // used.
                    obstacle = Singleton<REPoolsManager>.Instance.GetMostAvailableObstacle();

                    if (obstacle == null)
                    {
                        return false;
                    }
                }
            }
            else
            {
                obstacle = Singleton<REPoolsManager>.Instance.GetObstacle(obstacleChoice);

                if (obstacle == null)
                {
                    int[] allowedObstaclesIds = landscapeInfo.m_allowedObstaclesIDs;

                    // With only one allowed type, no other pool can be used.
                    if (allowedObstaclesIds.Length == 1)
                    {
                        return false;
                    }

                    // The fallback is limited to the landscape's allowed types. It can still
                    // return a type other than obstacleChoice.
                    obstacle = Singleton<REPoolsManager>.Instance.GetMostAvailableObstacle(allowedObstaclesIds);

                    if (obstacle == null)
                    {
                        return false;
                    }
                }
            }
        }

        // Catches the case where the requested type's pool gave an instance but no fallback branch
        // ran and obstacle stayed null.
        if (obstacle == null)
        {
            return false;
        }

        // A fallback pool may have given another type than the one chosen.
        obstacleChoice = obstacle.m_obstacleID;

        Singleton<REResourcesManager>.Instance.m_obstacleFactoryCenter.ChangeObstacleConfig(obstacle, obstacle.m_obstacleID, obstacleToSpawn.landscapeID);

        obstacle.Init(obstacleToSpawn.worldPosition, obstacleToSpawn.groundNormal, obstacleToSpawn.isInverted, obstacleToSpawn.parent);

        // Only the premade type gets the speed-based animator speed. For example, with
        // premadeChoice 2 and a fallback that gave type 1, the animator speed is left unchanged.
        if (obstacleChoice == obstacleToSpawn.premadeChoice)
        {
            float speedPercent = (Singleton<REIInGameManager>.Instance as ARInGameManager).GetSpeedPercent();

            obstacle.SetAnimatorSpeed(landscapeInfo.GetObstaclesAnimatorSpeed(speedPercent));
        }

        m_obstacles.Add(obstacle);

        // The plant tutorial is chosen when the spawned type equals its custom data, and the
        // general avoid tutorial otherwise. Each is shown only if it is neither pending nor
        // completed.
        if (m_tutorialsToTrigger[m_avoidPlantTutoIdx].intCustomData == obstacleChoice)
        {
            if (!m_tutorialsToTrigger[m_avoidPlantTutoIdx].isPending && !m_tutorialsToTrigger[m_avoidPlantTutoIdx].wasCompleted)
            {
                RETutorialManager.Instance.DisplayIngameTutorial(m_tutorialsToTrigger[m_avoidPlantTutoIdx], obstacleToSpawn.worldPosition.x, true);
            }
        }
        else
        {
            if (!m_tutorialsToTrigger[m_avoidObstaclesTutoIdx].isPending && !m_tutorialsToTrigger[m_avoidObstaclesTutoIdx].wasCompleted)
            {
                RETutorialManager.Instance.DisplayIngameTutorial(m_tutorialsToTrigger[m_avoidObstaclesTutoIdx], obstacleToSpawn.worldPosition.x, true);
            }
        }

        return true;
    }
}
