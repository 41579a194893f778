/// <summary>
/// Which way a MarquezFarmHouseAction takes Conway over the house stairs: up into the house, or down out of it.
/// </summary>
public enum MarquezFarmHouseActionMode
{
    Enter,
    Exit
}
