using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Fills the wall (the first child) with the twelve keys of an octave in SEQUENCE mode, or with a
/// grid of cubes in REFLEX and STROOP modes, then has WallMeshBuilder build the wall's mesh.
/// </summary>
public class GridGenerationScript : MonoBehaviour
{
    /// <summary>
    /// The menu's mode dropdown lists the modes in this order.
    /// </summary>
    public enum GameMode
    {
        SEQUENCE, REFLEX, STROOP
    }

    public GameMode Mode;
    public bool FlatWall;
    public int WallAngle = 90;
    public Vector2 CubeMatrix = new Vector2(3, 3);
    public bool FreeMode;

    public GameObject CubePrefab;
    public GameObject PianoKeyPrefab;

    // Use this for initialization
    void Start()
    {
        RegenerateWall();
    }

    public void RegenerateWall()
    {
        Transform wall = transform.GetChild(0);
        for (int i = wall.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(wall.GetChild(i).gameObject);
        }

        Transform panel = GameObject.Find("CanvasUI/WallConfigurationPanel").transform;
        float distance = panel.Find("WallDistance/Slider").GetComponent<Slider>().value;
        float spacing = panel.Find("WallEspacement/Slider").GetComponent<Slider>().value;
        float size = panel.Find("SizeMultiplier/Slider").GetComponent<Slider>().value;
        // Empty or non-numeric text counts as 1, the value MatrixUIManager puts back in the field.
        CubeMatrix = new Vector2(int.TryParse(panel.Find("CubeMatrix/XField").GetComponent<TMP_InputField>().text, out int columnCount) ? columnCount : 1,
                                 int.TryParse(panel.Find("CubeMatrix/YField").GetComponent<TMP_InputField>().text, out int rowCount) ? rowCount : 1);

        // An octave is one row of twelve keys, named by their semitone.
        int columns = Mode == GameMode.SEQUENCE ? 12 : (int)CubeMatrix.x;
        int rows = Mode == GameMode.SEQUENCE ? 1 : (int)CubeMatrix.y;

        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                GameObject holder = Instantiate(Mode == GameMode.SEQUENCE ? PianoKeyPrefab : CubePrefab);
                holder.transform.parent = wall;

                // Each column takes the middle of an equal share of the arc, or of the flat wall.
                float share = (column + 0.5f) / columns;
                float y = 0.35f + row * spacing;
                if (FlatWall)
                {
                    holder.transform.localPosition = new Vector3(0, y, WallAngle * (share - 0.5f) * 0.01f);
                }
                else
                {
                    float angle = Mathf.Deg2Rad * (180 - WallAngle / 2f + share * WallAngle);
                    holder.transform.localPosition = new Vector3(Mathf.Cos(angle) * distance, y, Mathf.Sin(angle) * distance);
                }

                holder.transform.localScale = holder.transform.localScale * size;
                Transform cube = holder.transform.Find("Cube");
                cube.GetComponent<CubeInformations>().BaseScale = holder.transform.localScale;

                if (Mode == GameMode.SEQUENCE)
                {
                    holder.name = column.ToString();
                    holder.tag = ((SequenceBehaviour.PianoNote)column).ToString().EndsWith("_D") ? "Semitone" : "Tone";
                    NoteScale.SetPianoNotePitchForClip(cube.GetComponent<AudioSource>(), column, 1, null);
                    // A key at rest shows its tag's material: semitones the SemitoneMaterial.
                    cube.GetComponent<CubeSequenceAction>().ReleaseCorrectPianoNote();
                }
            }
        }

        WallMeshBuilder builder = GetComponent<WallMeshBuilder>();
        builder.WallAngle = WallAngle;
        builder.CreateMesh(wall.gameObject);
    }
}
