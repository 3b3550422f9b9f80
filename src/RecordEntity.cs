/*
 * Serializable data holder for one ranked player row with name, levels passed and average time.
 */
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;

[System.Serializable]
public class RecordEntity
{
    public string userId;
    public short rank;
    public string displayName;
    public short levelsPassedNumber;
    public double averageTime;
}
