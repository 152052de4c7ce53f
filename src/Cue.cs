/// <summary>
/// A cue stick's stats as the server sends them. A new Cue() is the plain default stick 0.
/// </summary>
public class Cue
{
    public int Stick;
    public float Spin;
    public float power;
    public float aim;
    public int validity;
    public int rechrage;

    public Cue()
    {
    }

    public Cue(int stick, float spin, float power, float aim, int validity, int rechrage)
    {
        Stick = stick;
        Spin = spin;
        this.power = power;
        this.aim = aim;
        this.validity = validity;
        this.rechrage = rechrage;
    }
}
