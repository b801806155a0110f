// Stand-in for the FullInspector names that src/FullInspector refers to: empty types (no inspector here).
namespace FullInspector
{
	public class tkControlEditor
	{
	}

	public class fiGraphMetadata
	{
	}

	public class InspectedProperty
	{
	}

	public class InspectedMethod
	{
	}
}
