/// <summary>
/// A player as the server knows them. Avatar has the form "AVTAR-&lt;n&gt;".
/// </summary>
public class User
{
    public int ID;
    public string Name = "";
    public string Mobile = "";
    public int Coin;
    public int DepositCoin;
    public string Bonus = "";
    public string Avatar = "";
    public string RefralCode = "";
    public Cue CurrentCue = new Cue();
}
