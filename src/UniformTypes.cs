/*
 * The kinds of shader uniform a LocalPropertyController can drive.
 */
public enum UniformTypes
{
	kUniformFloat			= 0
}
