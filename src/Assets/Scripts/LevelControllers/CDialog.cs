/*
 * Plays the level's end dialog as a list of lines that is rebuilt on each call. showEndLevelDialog
 * gathers the lines and fills in the speakers, then shows the first line. After that, each
 * nextLine call advances by one line, places the speaker on the left or right, and hides the panel
 * once the lines run out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    // the level's end dialog: the lines of CLevelConfig.end_dialog_key (key1, key2, ...), one a click, the two speakers in turn
    public class CDialog : MonoBehaviour
    {
        public GameObject dialog_panel;
        public Text left_name;
        public Text right_name;
        public Text line_text;
        public Image left_image;
        public Image right_image;

        private List<string> lines = new List<string>();
        private int line;

        public void showEndLevelDialog()
        {
            CLevelConfig config = CLevelConfig.Instance;
            string key = config.end_dialog_key;
            lines.Clear();
            // Lines are collected as key1, key2 and so on, until getTextByKey returns the key
            // itself, which counts as missing. An empty key gives no lines, and then the panel is
            // not opened.
            for (int i = 1; key != string.Empty && TextReplaceController.getTextByKey(key + i) != key + i; i++)
                lines.Add(TextReplaceController.getTextByKey(key + i));
            if (lines.Count == 0)
                return;
            left_name.text = TextReplaceController.getTextByKey(config.dialog_left_name);
            right_name.text = TextReplaceController.getTextByKey(config.dialog_right_name);
            // With fewer than two sprites, the images keep whatever sprites they had before.
            if (config.DialogSprites.Length > 1)
            {
                left_image.sprite = config.DialogSprites[0];
                right_image.sprite = config.DialogSprites[1];
            }
            line = -1;
            dialog_panel.SetActive(true);
            nextLine();
        }

        // a click on the panel: the next line, after the last the panel hides
        public void nextLine()
        {
            line++;
            if (line >= lines.Count)
            {
                dialog_panel.SetActive(false);
                return;
            }
            line_text.text = lines[line];
            bool left = (line % 2 == 0) == CLevelConfig.Instance.dialog_left_first;
            left_name.gameObject.SetActive(left);
            left_image.gameObject.SetActive(left);
            right_name.gameObject.SetActive(!left);
            right_image.gameObject.SetActive(!left);
        }
    }
}
