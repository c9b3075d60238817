/*
 * Members a scene implements: Initialize takes parent data, and Update reports two draw flags
 * through out parameters.
 */
namespace Rat.Scn
{
	public interface IScene
	{
		void Initialize(object parentData);

		bool Update(out bool drawEnable, out bool waitForDraw, float subTime);

		void AddRenderRequest();
	}
}
