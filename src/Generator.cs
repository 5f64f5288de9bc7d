/*
 * On enable, fills a LineRenderer's points from index 2 onward along a cosine curve. Its phase i
 * grows by ratio per point, while x and y offsets grow by one on odd indices and by a random step
 * on even ones. Within plateau stretches the offsets freeze, and each point is rewritten using a
 * randomly scaled cosine frequency. Line.SetPoint is then called to use the result, and OnDisable
 * resets the walk so the next enable starts fresh.
 */
using UnityEngine;

public class Generator : MonoBehaviour {

    public float hightScale = 5;
    public float widthScale = 1;
    public float detailScale = 1;
    public int lengthOfLineRenderer = 20;
    public Vector2 randomY;
    public Vector2 randomX;
    float x;
    float y;
    bool flag;
    float i;
    [Header("Plato")]
    public int size = 20;
    public Vector2 randomPlato = new Vector2(-1,1);
    public int platoIndexOn = 20;
    public int platoIndexOff = 40;
    public float ratio = 1;

    void OnEnable() {
        GetComponent<LineRenderer> ().positionCount = lengthOfLineRenderer;
        LineRenderer newLineRenderer = GetComponent<LineRenderer> ();
        
        // Points 0 and 1 are left as they are.
        for(int n = 2; n < lengthOfLineRenderer; n++) {
            i += ratio;
            if (n % 2 != 0)
            {
                if (!flag)
                {
                    x++;
                    y++;
                }
                
                // x is divided by detailScale twice and y once; with detailScale 2, x shrinks by 4
                // and y by 2.
                newLineRenderer.SetPosition(n, new Vector2((i * widthScale + x)/detailScale, (Mathf.Cos(i) - y) * hightScale) / detailScale);
            }
            else
            {
                if (!flag)
                {
                    x += Random.Range(randomX.x, randomX.y);
                    y += Random.Range(randomY.x, randomY.y);
                }                
                newLineRenderer.SetPosition(n, new Vector2((i * widthScale + x)/detailScale, (Mathf.Cos(i) - y) * hightScale)/detailScale);

            }
            // With on 20 and off 40, index 40 sets and then clears the flag, so plateaus cover
            // 20–39 and 60–79.
            if (n % platoIndexOn == 0)
            {
                flag = true;
            }
            if (n % platoIndexOff == 0)
            {
                flag = false;
            }

            // Runs after this index's point is set, so the point at a plateau start is overwritten
            // at once.
            if (flag)
            {
                float platoF = Random.Range(randomPlato.x, randomPlato.y);
                newLineRenderer.SetPosition(n, new Vector2((i * widthScale + x) / detailScale, (Mathf.Cos(i*platoF) - y) * hightScale) / detailScale);
            }

        }
        GetComponent<Line>().SetPoint();
    }
    void OnDisable()
    {
        i = 0;
        x = 0;
        y = 0;
        flag = false;
    }
   }
