/*
 * Plain data holder for one episode's display and update text fields, each starting as an empty
 * string rather than null.
 */
using UnityEngine;

public class EpisodeSceneData
{
    public string ep_aos_update = string.Empty;
    public string ep_ios_update = string.Empty;
    public string ep_img = string.Empty;
    public string ep_index = string.Empty;

    public string ep_title = string.Empty;
    public string ep_label = string.Empty;
    public string ep_label_update = string.Empty;
}
