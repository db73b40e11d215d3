using System.Collections;
using UnityEngine;

/// <summary>
/// Flipbook player. Textures loaded from a Resources folder are shown one after another on this
/// renderer's material.
/// </summary>
public class VideoPlayer : MonoBehaviour
{
    public string imageFolderName = string.Empty;
    // список всех подгруженных фотографий
    private ArrayList pictures = new ArrayList();
    //false если не фильм
    public bool Film = true;
    //секунды для смены кадра
    public float PictureRateInSeconds = 1;
    //обертывать ли текстуру?
    public bool MakeTexture;
    //идти дальше по кругу
    public bool loop;

    public int counter;
    public float nextPic;
    
    private Renderer _renderer;
    
    
    void Start()
    {
        _renderer = GetComponent<Renderer>();
        // Film overrides the inspector rate with 1/24 s per frame.
        if (Film)
        {
            //выставляем к кадрам киношный вид)
            PictureRateInSeconds = 0.041666668f;
        }
        // загружаем список всех фотографий по папке
        Object[] textures = Resources.LoadAll(imageFolderName);
        // Frames play in the order LoadAll returns them.
        for (int i = 0; i < textures.Length; i++)
        {
            pictures.Add(textures[i]);
        }
    }

    void Update()
    {
        // nextPic is set from the current time, so at most one picture advances per rendered
        // frame.
        if (Time.time > nextPic)
        {
            nextPic = Time.time + PictureRateInSeconds;
            // Without MakeTexture the counter still advances, but nothing is shown.
            if (MakeTexture && counter < pictures.Count)
            {
                _renderer.material.mainTexture = (Texture) pictures[counter];
            }
            //next picture
            counter++;
        }

        //loop
        if (counter >= pictures.Count && loop == true)
        {
            // Without loop, counter keeps growing past Count and the last shown texture stays.
            counter = 0;
        }
    }
}
