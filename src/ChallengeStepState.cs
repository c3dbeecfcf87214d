/// <summary>
/// Progress of one challenge map as counted in AdditionSaveData.challengeResult: five stages and
/// the map chest make 6.
/// </summary>
public enum ChallengeStepState
{
    Pass = 6,
}
