using System;
using UnityEngine;

/// <summary>
/// One pants in a field (myarea or enarea). It falls while play runs and is gone once out of its
/// field; a pickup scores for the field's owner.
/// </summary>
public class panel : MonoBehaviour
{
    // 0 普通 1 レア 2 バッド 3 呪い
    public int pattern;
    int[] points = { 1, 5, -3, -5 };
    float angle;
    int speed;

    // angle 方向（度、270 が真下）に毎秒 speed 動く
    public void push(float angle, int speed)
    {
        this.angle = angle;
        this.speed = speed;
    }

    void Update()
    {
        if (mainMgr.timeStop)
        {
            double rad = angle * Math.PI / 180;
            transform.position += new Vector3((float)Math.Cos(rad), (float)Math.Sin(rad), 0) * (speed * Time.deltaTime);
        }
        // エリア外に出たら消える
        SpriteRenderer area = transform.parent.GetComponent<SpriteRenderer>();
        Vector3 d = transform.position - area.transform.position;
        if (Mathf.Abs(d.x) > area.bounds.size.x / 2 || Mathf.Abs(d.y) > area.bounds.size.y / 2)
        {
            Destroy(gameObject);
        }
    }

    // 取られた: myarea ならプレイヤー、それ以外は魔王の得点
    public void userClick()
    {
        bool mine = transform.parent.name == "myarea";
        if (mine)
        {
            mainMgr.mypoint += points[pattern];
            mainMgr.pplayse = 4 + pattern;
            if (pattern >= 2)
            {
                mainMgr.DoShakeY = 10;
            }
        }
        else
        {
            mainMgr.enpoint += points[pattern];
        }
        // 呪いのパンツは取られたエリアに大爆発
        if (pattern == 3)
        {
            mainMgr.setEvent(7, 2, mine);
        }
        Destroy(gameObject);
    }
}
