using UnityEngine;

public static class Rigidbody2DExtension
{
	public static void AddExplosionForce (
	                this Rigidbody2D body,
	                float explosionForce, 
	                Vector3 explosionPosition,
	                float explosionRadius) {
		Vector3 dir = (body.transform.position - explosionPosition);
		// The falloff is linear: 1 at the centre and 0 at the radius, so at distance 1 with radius
		// 4 the factor is 0.75. Beyond the radius it stays at 0.
		float wearoff = Mathf.Max(0f, 1 - (dir.magnitude / explosionRadius));
		body.AddForce(dir.normalized * explosionForce * wearoff);
	}

	public static void AddExplosionForce (
	        this Rigidbody2D body,
	        float explosionForce, 
	        Vector3 explosionPosition,
	        float explosionRadius,
	        float upliftModifier) {
		
		var dir = (body.transform.position - explosionPosition);
		float wearoff = Mathf.Max(0f, 1 - (dir.magnitude / explosionRadius));
		Vector3 baseForce = dir.normalized * explosionForce * wearoff;
		body.AddForce(baseForce);
		
		// The uplift falls off with the body's distance like the base force, scaled by
		// upliftModifier over the radius.
		float upliftWearoff = 1 - upliftModifier / explosionRadius;
		Vector2 upliftForce = (Vector2.up * explosionForce) * upliftWearoff * wearoff;
		body.AddForce(upliftForce);
	}
}
