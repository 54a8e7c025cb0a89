using UnityEngine;

public static class UtilProjectile
{
	/// <summary>
	/// The launch velocity from 'from' that lands on 'target' when thrown at 'angle' degrees above the horizontal, under Physics.gravity
	/// </summary>
	public static Vector3 GetVelocityWithAngleAndTarget(Transform from, Vector3 target, float angle)
	{
		Vector3 dir = target - from.position;
		float height = dir.y;
		dir.y = 0f;
		float dist = dir.magnitude;
		float rad = angle * Mathf.Deg2Rad;
		float gravity = -Physics.gravity.y;

		// dist * tan(angle) - height = gravity * dist^2 / (2 * speed^2 * cos(angle)^2)
		float cos = Mathf.Cos(rad);
		float speed = Mathf.Sqrt(gravity * dist * dist / (2f * cos * cos * (dist * Mathf.Tan(rad) - height)));

		return dir.normalized * speed * cos + Vector3.up * speed * Mathf.Sin(rad);
	}
}
