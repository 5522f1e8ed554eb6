// The start: placeholder until the host is written.
public static class Program
{
	public static void Main(string[] args) { }
}
