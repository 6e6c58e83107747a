/*
 * Builds the wall mesh from the current UI settings and assigns it to the given object's
 * MeshFilter. It reads the distance and spacing sliders and the row count from the configuration
 * panel, and it derives the wall height from them. It then makes either a thin flat box or a
 * curved band of one-degree segments centred on WallAngle. Before building, it stops any running
 * TextColorBehaviour coroutine. Afterwards it scales the texture of the first child's material to
 * fit the wall size.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WallMeshBuilder : MonoBehaviour
{
    private GridGenerationScript Grid;

    public float WallHeight;
    public int WallAngle = 90;

    public void CreateMesh(GameObject go)
    {
        transform.rotation = Quaternion.identity;

        // Stop grow/shrink coroutine if still playing because a cube has been clicked
        if (GetComponent<TextColorBehaviour>().CoroutineMode != null)
        {
            StopCoroutine(GetComponent<TextColorBehaviour>().CoroutineMode);
            GetComponent<TextColorBehaviour>().RestartButton();
        }

        float distance = GameObject.Find("CanvasUI/WallConfigurationPanel").transform.Find("WallDistance/Slider").GetComponent<Slider>().value;
        float spacing = GameObject.Find("CanvasUI/WallConfigurationPanel").transform.Find("WallEspacement/Slider").GetComponent<Slider>().value;
        // The number is read in the current culture. Empty or non-numeric text counts as one row,
        // the value MatrixUIManager puts back in the field.
        float CubeVerticalNumber = float.TryParse(GameObject.Find("CanvasUI/WallConfigurationPanel").transform.Find("CubeMatrix/YField").GetComponent<TMP_InputField>().text, out float rows) ? rows : 1;

        Grid = GetComponent<GridGenerationScript>();

        // Integer division centres the arc around 180 degrees: WallAngle 90 gives 135 to 225,
        // while WallAngle 91 gives 134 to 226, a span of 92 degrees.
        int firstDegree = (360 - WallAngle) / 2;
        int lastDegree = 360 - firstDegree;

        // 0.7 is the height for one row, and each extra row adds one spacing: 3 rows with a
        // spacing of 0.2 give 1.1.
        float height = 0.7f + (CubeVerticalNumber - 1) * spacing;
        WallHeight = height;

        if (Grid.FlatWall)
        {
            // A box 0.01 deep along X, with height on Y and width WallAngle times 0.01 along Z,
            // centred on zero: WallAngle 90 spans -0.45 to 0.45. The 36 indices form 12 triangles,
            // two per face.
            Vector3[] vertices = new Vector3[8];
            int[] triangles = { 0, 2, 1, 0, 3, 2, 2, 3, 4, 2, 4, 5, 1, 2, 5, 1, 5, 6, 0, 7, 4, 0, 4, 3, 5, 4, 7, 5, 7, 6, 0, 6, 7, 0, 1, 6 };
            Vector2[] uv = { new Vector2(0, 0), new Vector2(1, 0),new Vector2(1, 1),new Vector2(0, 1),
                         new Vector2(0, 1),new Vector2(1, 1),new Vector2(1, 0),new Vector2(0, 0)};

            vertices[0] = new Vector3(0, 0, WallAngle * -0.005f);
            vertices[1] = new Vector3(0, 0, WallAngle * 0.005f);
            vertices[2] = new Vector3(0, height, WallAngle * 0.005f);
            vertices[3] = new Vector3(0, height, WallAngle * -0.005f);
            vertices[4] = new Vector3(0.01f, height, WallAngle * -0.005f);
            vertices[5] = new Vector3(0.01f, height, WallAngle * 0.005f);
            vertices[6] = new Vector3(0.01f, 0, WallAngle * 0.005f);
            vertices[7] = new Vector3(0.01f, 0, WallAngle * -0.005f);

            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uv;
            mesh.RecalculateNormals();

            MeshFilter filter = go.GetComponent<MeshFilter>();
            if (filter != null)
            {
                // The mesh that the last build made is replaced, so it is released.
                Destroy(filter.sharedMesh);
                filter.mesh = mesh;
            }
        }
        else
        {
            // One vertex column per whole degree, both ends included: 135 to 225 gives 91 columns.
            int nSeg = lastDegree - firstDegree + 1;
            Vector3[] vertices = new Vector3[2 * nSeg];
            int[] triangles = new int[6 * (nSeg - 1)];
            Vector2[] uv = new Vector2[2 * nSeg];


            for (int j = 0; j < 2; ++j)
            {
                // Row j equal to 0 is the bottom edge and row 1 is the top edge, at radius
                // distance, so the top vertex of a column is its bottom index plus nSeg.
                for (int i = firstDegree; i <= lastDegree; ++i)
                {
                    //assign vertices
                    vertices[j * nSeg + i - firstDegree] = new Vector3(Mathf.Cos(Mathf.Deg2Rad * i) * distance, j * height, Mathf.Sin(Mathf.Deg2Rad * i) * distance);
                }
            }

            //assign triangles
            int triangleIndex = 0;

            // Each degree step adds two triangles made from its two bottom and two top vertices,
            // which fills all 6 times (nSeg - 1) indices.
            for (int a = firstDegree; a <= lastDegree - 1; ++a)
            {
                triangles[triangleIndex] = a - firstDegree;
                triangles[triangleIndex + 1] = a - firstDegree + 1;
                triangles[triangleIndex + 2] = a - firstDegree + nSeg;

                triangles[triangleIndex + 3] = a - firstDegree + 1;
                triangles[triangleIndex + 4] = a - firstDegree + nSeg + 1;
                triangles[triangleIndex + 5] = a - firstDegree + nSeg;

                triangleIndex += 6;
            }

            //assign uv
            for (int k = 0; k < 2; ++k)
            {
                for (int l = firstDegree; l <= lastDegree; ++l)
                {
                    // U is the degree divided by the column count, not a 0 to 1 range: with 135 to
                    // 225 and 91 columns it runs from about 1.48 to 2.47.
                    uv[k * nSeg + l - firstDegree] = new Vector2((float)l / nSeg, k);
                }
            }

            Mesh mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uv;
            mesh.RecalculateNormals();

            MeshFilter filter = go.GetComponent<MeshFilter>();
            if (filter != null)
            {
                // The mesh that the last build made is replaced, so it is released.
                Destroy(filter.sharedMesh);
                filter.mesh = mesh;
            }
        }

        // Reading material creates an instance on that renderer, so other users of the shared
        // material are unaffected. WallAngle 90 at distance 2 with height 1.1 gives tiling of 9 by
        // 3.3.
        transform.GetChild(0).GetComponent<MeshRenderer>().material.SetTextureScale("_MainTex", new Vector2(WallAngle * distance * 0.05f, WallHeight * 3));
    }

}
