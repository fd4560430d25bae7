// Plain stand-in for a post-processing parameter set (rendering): pushing it makes it the top set of
// the post processor until it is popped.
[System.Serializable]
public class PostProcessorParams
{
	public float saturation = 1f;

	public void PushParams(PostProcessor postProcessor)
	{
		postProcessor.paramsStack.Add(this);
	}

	public void PopParams(PostProcessor postProcessor)
	{
		postProcessor.paramsStack.Remove(this);
	}
}
