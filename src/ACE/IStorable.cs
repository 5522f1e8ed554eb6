/// <summary>An owner of values in ACEStorage; called when its file is saved and loaded.</summary>
public interface IStorable
{
	void OnSave(string filename);
	void OnLoad(string filename);
}
