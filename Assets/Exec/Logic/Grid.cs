/// <summary>
/// A grid coordinate with value equality on X and Y, which lets it serve as a dictionary key. Its
/// hash is 20*X+Y, so (1,2) gives 22, the same as (0,22); Equals then tells such pairs apart. The
/// == operator is not overloaded and still compares references.
/// </summary>
[System.Serializable]
public class Grid : System.IEquatable<Grid> {
    public Grid()
    { }

    public Grid(int x, int y)
    { X = x; Y = y; }

    public int X;
    public int Y;

    public bool Equals(Grid other) {
        if (ReferenceEquals(null, other)) {
            return false;
        }
        if (ReferenceEquals(this, other)) {
            return true;
        }
        return other.X == X && other.Y == Y;
    }

    public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) {
            return false;
        }
        if (ReferenceEquals(this, obj)) {
            return true;
        }
        if (obj.GetType() != this.GetType()) {
            return false;
        }
        return Equals((Grid) obj);
    }

    public override int GetHashCode() {
		return (20*X + Y).GetHashCode();
    }
}
