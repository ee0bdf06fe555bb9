/*
 * Accumulates one coloured directional light into second-order spherical-harmonic coefficients for
 * lighting. For each colour channel it adds the light into nine terms.
 */
using UnityEngine;

public class BRDF2Probe : MonoBehaviour
{
	[Range(0.0f, 1.0f)]
	public float _Intensity = 1.0f;
	public Texture2D _BRDFTexture;

	Vector3[] positions;
	float[] coefficients;

	/// <summary>
	/// The coefficients array holds interleaved RGB triples starting at index: term n for channel c
	/// lives at index + 3n + c, so at least index + 27 elements are needed. Values are added, not
	/// assigned, so several lights can be summed into one array.
	/// </summary>
	void AddSHDirectionalLight (Color color, Vector3 direction, float intensity, float[] coefficients, int index)
	{
		float c0 = 0.2820948f;
		float c1 = 0.4886025f;
		float c2 = 1.0925485f;
		float c4 = 0.9461747f;
		float c5 = 0.5462742f;

		float D3 = (1.0f / 3.0f);
		float[] coeff = new float[9];

		coeff[0] = c0;
		coeff[1] = -direction.y * c1;
		coeff[2] = direction.z * c1;
		coeff[3] = -direction.x * c1;
		coeff[4] = direction.x * direction.y * c2;
		coeff[5] = -direction.y * direction.z * c2;
		coeff[6] = (direction.z * direction.z - D3) * c4;
		coeff[7] = -direction.x * direction.z * c2;
		coeff[8] = (direction.x * direction.x - direction.y * direction.y) * c5;

		float K = 2.956793f;

		// Intensity is doubled before the fixed scale K and each colour channel are applied.
		intensity *= 2;
		float r = color.r * intensity * K;
		float g = color.g * intensity * K;
		float b = color.b * intensity * K;
		for (int n = 0; n < 9; n++)
		{
			float f = coeff[n];
			coefficients[index + 3 * n + 0] += f * r;
			coefficients[index + 3 * n + 1] += f * g;
			coefficients[index + 3 * n + 2] += f * b;
		}
	}
}
