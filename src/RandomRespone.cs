/// <summary>
/// The reply to a timed cash envelope (TaskServer_GetRandomCoin): the coins it gave.
/// </summary>
public class RandomRespone
{
    public int coin;
}
