/*
 * Each frame moves Tail so it trails runDirection as runDirection heads toward target. The offset
 * is computed with y doubled, then halved back.
 */
using game;
using UnityEngine;

public class Test : MonoBehaviour {

    public Transform runDirection;
    public Transform target;
    public Transform Tail;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 a = runDirection.position - Tail.position;
        Vector3 dy = (target.position - runDirection.position) * Time.deltaTime;
        a.y *= 2;
        dy.y *= 2;
        Vector3 yy = tailCalc(a, dy);
        yy.y /= 2;
        Tail.position = runDirection.position + yy;
    }

    /// <summary>
    /// Works in 2D, dropping z, so Tail takes runDirection's z. It splits the offset into parts
    /// along and across the step. If the step is zero or the offset is nearly in line with it, it
    /// returns -aV and Tail keeps its x and y.
    /// </summary>
    Vector3 tailCalc(Vector2 aV, Vector2 dyV)
    {
        float a = aV.magnitude;
        float dyL = dyV.magnitude;

        Vector2 unitDy = dyV / dyL;

        var ax = (aV.x * unitDy.x + aV.y * unitDy.y);
        var ayA = Mathf.Abs(aV.x * unitDy.y - aV.y * unitDy.x);
        var axA = Mathf.Abs(ax);

        if (a < axA) a = axA;

        if (ayA < 0.0001f || dyL == 0)
            return -aV;

        var Δγ = Mathf.Sign(ax) * a * Mathf.Log((a + axA) / ayA);

        var φ = (Δγ + dyL);
        var e1φ = Mathf.Exp((Δγ + dyL) / a);

        var sinh = 2 * e1φ * a / (1 + e1φ * e1φ);

        var res = Mathf.Sign(φ) * unitDy* Mathf.Sqrt(a * a - sinh * sinh) + Mathf.Sign(aV.x * unitDy.y - aV.y * unitDy.x) * sinh * new Vector2(unitDy.y, -unitDy.x);
        
        return -res;
    }
}
