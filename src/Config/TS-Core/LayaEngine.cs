/// <summary>
/// Uses the base generator's per-table JSON loading unchanged, with no overrides.
/// </summary>
public class LayaEngine : BaseTsEngine
{
}
