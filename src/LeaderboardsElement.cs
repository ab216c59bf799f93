/*
 * Fills one scores row: rank and score as text, the user name and avatar texture, and a highlight
 * that shows only for the local user's row.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the scores screen.
/// </summary>
public class LeaderboardsElement : MonoBehaviour
{
    public Text rankText, nameText, scoreText;
    public RawImage avatar;
    public GameObject localUserHighlight;

    public void Set(int rank, string userName, int score, Texture2D image, bool isLocalUser)
    {
        rankText.text = rank.ToString();
        nameText.text = userName;
        scoreText.text = score.ToString();
        avatar.texture = image;
        localUserHighlight.SetActive(isLocalUser);
    }
}
