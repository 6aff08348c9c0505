using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

/// <summary>
/// Static helpers only. Several methods share static scratch lists, so they must not be called
/// re-entrantly or from more than one thread.
/// </summary>
public class Utils {
    private static List<Transform> listTemp = new List<Transform>();
    private static Color cl = new Color(0.01f, 0f, 0f);

    /// <summary>
    /// 获得NGUI屏幕坐标(已考虑缩放)
    /// </summary>
    /// <returns>The NGU screen size.</returns>
    public static Vector2 GetNGUIScreenSize() {
        Vector2 v2;
        v2.x = Screen.width;
        v2.y = Screen.height;
        UIRoot root = GameObject.Find("UI Root").GetComponent<UIRoot>();
        if (root != null) {
            // NGUI root scale is activeHeight / Screen.height. For example, activeHeight 800 on a
            // 1600-pixel-tall screen gives 0.5, so 1080x1600 becomes 540x800. The values are
            // rounded up with CeilToInt.
            float rootScale = (float)root.activeHeight / Screen.height;
            int width = Mathf.CeilToInt(v2.x * rootScale);
            int height = Mathf.CeilToInt(v2.y * rootScale);
            v2.x = width;
            v2.y = height;
        }
        return v2;
    }

    /// <summary>
    /// 获得一个NGUI widget的宽高(已考虑缩放)
    /// </summary>
    /// <returns>The NG UI screen size.</returns>
    public static Vector2 GetNGUIWidgetSize(UIWidget t) {
        Vector2 v2;
        v2.x = t.width;
        v2.y = t.height;
        UIRoot root = GameObject.Find("UI Root").GetComponent<UIRoot>();
        if (root != null) {
            // The same root scale is applied to the widget's own width and height. For example, a
            // 200x100 widget at scale 0.5 reports 100x50.
            float rootScale = (float)root.activeHeight / Screen.height;
            int width = Mathf.CeilToInt(v2.x * rootScale);
            int height = Mathf.CeilToInt(v2.y * rootScale);
            v2.x = width;
            v2.y = height;
        }
        return v2;
    }
    static List<object> rndList = new List<object>();
    static List<object> res = new List<object>();
    public static float repeateTime {
        get {
            return 1f * Time.timeScale;
        }
    }

    /// <summary>
    /// 根据屏幕坐标获取世界坐标
    /// </summary>
    /// <returns>The world position.</returns>
    /// <param name="screenPos">Screen position.</param>
    public static Vector3 GetWorldPos(Vector2 screenPos) {
        Ray ray = Camera.main.ScreenPointToRay(screenPos);
        // This intersects the camera ray with the z = 0 plane. If the ray is parallel to that
        // plane (direction.z == 0), the distance is infinite or NaN.
        float dis = -ray.origin.z / ray.direction.z;
        return ray.GetPoint(dis);
    }
    /// <summary>
    /// 摄像机坐标转为ngui坐标
    /// </summary>
    /// <returns>The screen position.</returns>
    /// <param name="worldPos">World position.</param>
    /// <param name="cam">Cam.</param>
    public static Vector3 GetScreenPos(Vector3 worldPos,Camera cam = null) {
        if (cam == null) {
            cam = UnityEngine.Camera.mainCamera;
        }
        // The world point is projected to pixels, then unprojected through the NGUI camera. z is
        // cleared on both sides so the result lies on the UI plane.
        Vector3 outPv = cam.WorldToScreenPoint(worldPos);
        outPv.z = 0f;
        Vector3 v = UICamera.mainCamera.ScreenToWorldPoint(outPv);
        v.z = 0f;
        return v;
    }

    /// <summary>
    /// 时间格式 分钟:秒数
    /// </summary>
    /// <returns>The time D.</returns>
    public static string CoverTimeMMSS(int time) {
        int min = time / 60;
        int sec = time % 60;
        // For example, 125 gives "2:05" and 120 gives "2:00". Minutes are not padded and are not
        // capped at 59.
        if (sec > 0) {
            return min + ":" + CoverTime(sec);
        } else {
            return min + ":00";
        }
    }

    /// <summary>
    /// Destroies the child.
    /// </summary>
    /// <param name="parent">Parent.</param>
    public static void DestroyChild(Transform parent) {
        if (!parent) {
            return;
        }
        // Children are collected first because DestroyEx may reparent or remove them, which would
        // shift GetChild indices mid-loop. Tweens are killed before pooling so they don't keep
        // driving a recycled object.
        listTemp.Clear();
        for (int i = 0; i < parent.childCount; i++) {
            listTemp.Add(parent.GetChild(i));
        }
        for (int i = 0; i < listTemp.Count; i++) {
            listTemp[i].DOKill();
            PoolManager.singleton.DestroyEx(listTemp[i].gameObject);
        }
    }


    public static void DestroyChild(Transform parent, Transform destroyP) {
        listTemp.Clear();
        for (int i = 0; i < parent.childCount; i++) {
            listTemp.Add(parent.GetChild(i));
        }
        for (int i = 0; i < listTemp.Count; i++) {
            listTemp[i].DOKill();
            PoolManager.singleton.DestroyEx(listTemp[i].gameObject, destroyP);
        }
    }
    /// <summary>
    /// 设置时间缩放,部分游戏在正常速度下会加速
    /// </summary>
    /// <param name="scale">Scale.</param>
    public static void SetTimeScale(float scale) {
        // The requested scale is applied first. Only the two listed games override it, and only
        // when scale >= 1, so pauses and slow-downs still pass through.
        Time.timeScale = scale;
        if (GameBaseData.singleton.curGame == GameType.Faunch_Machine) {
            if (scale >= 1f) {
                Time.timeScale = 1.5f;
            }
        } else if (GameBaseData.singleton.curGame == GameType.Roller_Ball) {
            if (scale >= 1f) {
                Time.timeScale = 2f;
            }
        }
    }
    /// <summary>
    /// copy颜色
    /// </summary>
    /// <param name="p">P.</param>
    public static void CopyMateraisInParent(Transform p) {
        for (int i = 0; i < p.childCount; i++) {
            Renderer r = p.GetChild(i).GetComponent<Renderer>();
            // Accessing .material creates a per-renderer material instance. Repeated calls keep
            // adding 0.01 to red. Every child must have a Renderer, or this throws.
            r.material.color += cl;
        }
    }
    /// <summary>
    /// 获取组件，不存在则创建
    /// </summary>
    /// <param name="go">Go.</param>
    /// <param name="scriptName">Script name.</param>
    public static UnityEngine.Component AddComponentEx(GameObject go, string scriptName) {
        // Type.GetType needs a resolvable type name. If it does not resolve, the method returns
        // null and adds nothing.
        Type type = Type.GetType(scriptName);
        if (type != null) {
            UnityEngine.Component c = go.GetComponent(type);
            if (!c) {
                c = go.AddComponent(type);
            }
            return c;
        }
        return null;
    }
    /// <summary>
    /// 格式化时间
    /// </summary>
    /// <returns>The time D.</returns>
    public static string CoverTimeHHMMSS(int delayHours, TimeSpan t) {
        // Total hours include whole days and are clamped to 0..delayHours. For example, 1 day 2 h
        // with delayHours 48 gives "26:mm:ss".
        int hours = Mathf.Clamp(t.Hours + t.Days * 24, 0, delayHours);
        return CoverTime(hours) + ":" + CoverTime(t.Minutes) + ":" + CoverTime(t.Seconds);
    }

    public static string CoverTime(double t) {
        string s = string.Empty;
        // Values below 10 get a leading zero, for example 7 gives "07". Fractions are truncated by
        // the int cast.
        if (t < 10) {
            s = "0" + (int)t;
        } else {
            s = ((int)t).ToString();
        }
        return s;
    }

    /// <summary>
    /// 获取不重复的随机值
    /// </summary>
    /// <returns>The unrepeat Random.value.</returns>
    /// <param name="list">List.</param>
    /// <param name="size">Size.</param>
    public static List<object> GetUnrepeatValue(List<object> list, int size) {
        // The same static result list is returned and is cleared on the next call. Callers must
        // copy it if they need to keep it.
        rndList.Clear();
        res.Clear();
        for (int i = 0; i < list.Count; i++) {
            rndList.Add(list[i]);
        }
        int total = rndList.Count;
        // At most min(size, list.Count) items are picked without replacement. Duplicate values in
        // the input can still both appear.
        for (int i = 0; i < total; i++) {
            if (i < size) {
                int index = UnityEngine.Random.Range(0, rndList.Count);
                res.Add(rndList[index]);
                // Remove(value) deletes the first equal element, which is not necessarily the one
                // at index when equal values repeat.
                rndList.Remove(rndList[index]);
            } else {
                break;
            }
        }
        return res;
    }
    /// <summary>
    /// 获得不重复的rnd序列number为指定蚕食
    /// </summary>
    /// <returns>The unrepeat int value.</returns>
    /// <param name="size">Size.</param>
    /// <param name="num">Number.</param>
    public static List<object> GetUnrepeatIntValue(int size, int num) {
        rndList.Clear();
        res.Clear();
        // The pool holds the integers 0..size-1, boxed as object. The method returns min(num,
        // size) distinct ones in random order. The returned list is shared the same way as in
        // GetUnrepeatValue.
        for (int i = 0; i < size; i++) {
            rndList.Add(i);
        }
        int total = rndList.Count;
        for (int i = 0; i < total; i++) {
            if (i < num) {
                int index = UnityEngine.Random.Range(0, rndList.Count);
                res.Add(rndList[index]);
                rndList.Remove(rndList[index]);
            } else {
                break;
            }
        }
        return res;
    }



    /// <summary>
    /// 设置一个物体和他的子物体启用时候的颜色
    /// </summary>
    /// <param name="p">P.</param>
    /// <param name="isEnable">If set to <c>true</c> is enable.</param>
    public static void SetGameEnabel(Transform p, bool isEnable) {
        for (int i = 0; i < p.childCount; i++) {
            Transform child = p.GetChild(i);
            UISprite child_s = child.GetComponent<UISprite>();
            UILabel child_l = child.GetComponent<UILabel>();
            UIButton child_b = child.GetComponent<UIButton>();
            float alpha = 1f;
            // Disabled children are dimmed to alpha 0.6 rather than hidden. Only direct children
            // are visited.
            if (!isEnable) {
                alpha = 0.6f;
            }
            if (child_s) {
                child_s.color = SetAlpha(child_s.color, alpha);
            }
            if (child_l) {
                child_l.color = SetAlpha(child_l.color, alpha);
            }
            if (child_b) {
                UISprite s1 = child_b.GetComponent<UISprite>();
                // When the button's own UISprite is on the same child, it was already faded above.
                // Fading it again here is harmless.
                child_b.isEnabled = isEnable;
                if (s1) {
                    s1.color = SetAlpha(s1.color, alpha);
                }
            }
        }
    }
    /// <summary>
    /// 设置透明度
    /// </summary>
    public static Color SetAlpha(Color cl, float a) {
        cl.a = a;
        return cl;
    }


    /// <summary>
    /// 转换AudioClip数组
    /// </summary>
    /// <returns>The to audio clip.</returns>
    /// <param name="obj">Object.</param>
    public static AudioClip[] ConverToAudioClip(UnityEngine.Object[] obj) {
        AudioClip[] clips = new AudioClip[obj.Length];
        for (int i = 0; i < obj.Length; i++) {
            // Elements that are not AudioClips become null entries. The array length always
            // matches the input.
            clips[i] = obj[i] as AudioClip;
        }
        return clips;
    }



    /// <summary>
    /// Sets the PlayerPrefs value.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="value">Value.</param>
    public static void SetPrefValue(string key, int value) {
        int p_v = jalriNor.Cs.Singleton<GameContext>.Instance.GetKvPref<int>(key);
        // The value is added to the stored value, not written over it. A negative value
        // decrements.
        p_v += value;
        jalriNor.Cs.Singleton<GameContext>.Instance.SetKvPref<int>(key, p_v);
    }

    /// <summary>
    /// Joins the string.
    /// </summary>
    /// <returns>The string.</returns>
    /// <param name="data">Data.</param>
    public static string Vector3ToString(Vector3 data) {
        return data.x + "," + data.y + "," + data.z;
    }
    /// <summary>
    /// 截断成v3
    /// </summary>
    /// <returns>The to Vector3.</returns>
    /// <param name="content">Content.</param>
    /// <param name="c">C.</param>
    public static Vector3 StringToVector3(string content, params char[] c) {
        // At least three parts are required. float.Parse uses the current culture, so it must
        // match the culture that produced the string.
        string[] cs = content.Split(c);
        Vector3 v;
        v.x = float.Parse(cs[0]);
        v.y = float.Parse(cs[1]);
        v.z = float.Parse(cs[2]);
        return v;
    }

    /// <summary>
    /// 获得数字长度
    /// </summary>
    /// <returns>The int number.</returns>
    /// <param name="value">Value.</param>
    public static int GetIntNum(int value) {
        int len = 0;
        // Zero returns 0 digits. For example, -305 returns 3. For int.MinValue, Mathf.Abs
        // overflows and stays negative, so this returns 0.
        value = Mathf.Abs(value);
        while (value > 0) {
            value = value / 10;
            len += 1;
        }
        return len;
    }

    /// <summary>
    /// UIs the model title.
    /// </summary>
    /// <param name="w">The width.</param>
    /// <param name="offset">Offset.</param>
    /// <param name="time">Time.</param>
    /// <param name="func">Func.</param>
    public static void UIModel_title(UIWidget w, Vector3 offset, float time, Action func = null) {
        // Special devices skip the animation. The widget is shown and the callback runs
        // immediately.
        if (IsSpecialUI()) {
            w.gameObject.SetActiveRecursively(true);
            if (func != null) {
                func();
            }
        } else {
            // The anchor is removed so it doesn't snap the widget back while it tweens.
            w.SetAnchor((Transform)null);
            Vector3 v = w.transform.localPosition;

            // The offset is a fraction of the NGUI screen. For example, x = 1 on a 540-wide screen
            // starts the widget 540 units to the right.
            offset.x = offset.x * GetNGUIScreenSize().x;
            offset.y = offset.y * GetNGUIScreenSize().y;
            Vector3 t = v + offset;
            w.transform.localPosition = t;
            w.gameObject.SetActiveRecursively(true);
            w.transform.DOLocalMove(v, time).SetEase(Ease.OutQuad).OnComplete(() => {
                if (func != null) {
                    func();
                }
            }).SetUpdate(true);
        }
    }

    public static void UIModel_title_ex(UIWidget w, Vector3 offset, float time, Action func = null) {
        if (IsSpecialUI()) {
            w.gameObject.SetActiveRecursively(true);
            if (func != null) {
                func();
            }
        } else {
            w.SetAnchor((Transform)null);
            Vector3 v = w.transform.localPosition;

            offset.x = offset.x * GetNGUIScreenSize().x;
            offset.y = offset.y * GetNGUIScreenSize().y;
            w.gameObject.SetActiveRecursively(true);
            // Unlike UIModel_title, this moves from the current position out by the offset instead
            // of flying in.
            w.transform.DOLocalMove(v + offset, time).SetEase(Ease.OutQuad).OnComplete(() => {
                if (func != null) {
                    func();
                }
            }).SetUpdate(true);
        }
    }

    /// <summary>
    /// UIs the model button.
    /// </summary>
    /// <param name="w">The width.</param>
    /// <param name="range">Range.</param>
    /// <param name="time">Time.</param>
    /// <param name="func">Func.</param>
    public static void UIModel_btn(UIWidget w, float range = 1.2f, float time = 0.1f, Action func = null) {
        if (IsSpecialUI()) {
            if (func != null) {
                func();
            }
        } else {
            w.transform.DOKill();
            w.transform.localScale = Vector3.one;
            // The yoyo over 2 loops grows to range and returns, so the total duration equals time.
            // SetUpdate(true) keeps it running while timeScale is 0.
            w.transform.DOScale(range, time * 0.5f).SetLoops(2, LoopType.Yoyo).SetUpdate(true).OnComplete(() => {
                if (func != null) {
                    func();
                }
            });
        }
    }

    public static void UIModel_btn_breathing(UIWidget w, Action func = null) {
        if (!IsSpecialUI()) {
            w.transform.DOKill();
            w.transform.localScale = Vector3.one;
            w.transform.DOScale(1.1f, 0.8f).SetLoops(-1, LoopType.Yoyo).SetUpdate(true);
        }
    }

    /// <summary>
    /// UIs the background model. 只用于背景物体动画，考虑软解析度等因素
    /// </summary>
    /// <param name="w">The width.</param>
    /// <param name="offset">Offset.</param>
    /// <param name="range">Range.</param>
    /// <param name="time">Time.</param>
    /// <param name="func">Func.</param>
    public static void UIModel_bg(UIWidget w, Vector3 offset, float range = 0.2f, float time = 0.1f, Action func = null) {
        if (IsSpecialUI()) {
            if (func != null) {
                func();
            }
        } else {
            w.SetAnchor((Transform)null);
            Vector3 v = w.transform.localPosition;
            // Every offset component is scaled by screen height only.
            Vector3 off = offset * GetNGUIScreenSize().y;
            Vector3 targetPos = v + off;
            w.transform.localPosition = targetPos;
            w.transform.DOLocalMoveY(v.y, time).SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() => {
                // The drop is followed by a vertical squash punch of the given strength.
                w.transform.DOPunchScale(Vector3.down * range, time, 1, 1f).SetUpdate(true).OnComplete(() => {
                    if (func != null) {
                        func();
                    }
                });
            });
        }
    }

    /// <summary>
    /// UIs the model context.显示
    /// </summary>
    /// <param name="w">The width.</param>
    /// <param name="time">Time.</param>
    /// <param name="func">Func.</param>
    public static void UIModel_context(UIWidget w, float time, Action func = null) {
        if (IsSpecialUI()) {
            w.gameObject.SetActiveRecursively(true);
            if (func != null) {
                func();
            }
        } else {
            // The widget starts transparent before activation so it never flashes fully visible.
            w.alpha = 0f;
            w.gameObject.SetActiveRecursively(true);
            DOTween.ToAlpha(() => { return w.color; },
                (a) => { w.color = a; }, 1, time).SetUpdate(true).OnComplete(() => {
                    if (func != null) {
                        func();
                    }
                });
        }
    }



    public static void UIModel_window_open(Transform t, Action func = null) {
        t.DOKill();
        t.localScale = Vector3.one * 0.8f;
        t.gameObject.SetActiveRecursively(true);
        // SetEase(OutBack, 4f) overshoots from 0.8 to 1. The callback runs before nothing else
        // touches the scale.
        t.DOScale(1f, 0.2f).SetEase(Ease.OutBack, 4f).OnComplete(() => {
            if (func != null) {
                func();
            }
        }).SetUpdate(true);
    }

    public static void UIModel_window_close(Transform t, Action func = null) {
        t.DOKill();
        t.localScale = Vector3.one;
        t.DOScale(0.8f, 0.2f).SetEase(Ease.InBack, 4f).OnComplete(() => {
            if (func != null) {
                func();
            }
            // The scale is reset after the callback so a reopened window starts from its normal
            // size.
            t.localScale = Vector3.one;
        }).SetUpdate(true);
    }

    /// <summary>
    /// Animations the play.
    /// </summary>
    /// <returns>The play.</returns>
    /// <param name="anim">Animation.</param>
    /// <param name="name">Name.</param>
    public static IEnumerator AnimationPlay(UnityEngine.Animation anim, bool isResever, params string[] names) {
        anim.enabled = true;
        for (int i = 0; i < names.Length; i++) {
            // Each clip must exist in anim, or the indexer throws. Clips play one after another,
            // with waits in scaled time.
            float len = anim[names[i]].clip.length;
            if (isResever) {
                // Reverse play starts at the clip end with speed -1.
                anim[names[i]].time = len;
                anim[names[i]].speed = -1f;
            } else {
                anim[names[i]].time = 0f;
                anim[names[i]].speed = 1f;
            }
            anim.Play(names[i]);
            yield return new WaitForSeconds(len);
        }
    }

    /// <summary>
    /// 针对不同屏幕采取的高度自动适配
    /// </summary>
    public static void AdaptiveUI() {
        int standardWidth = 480;
        int standardHeight = 800;
        UIRoot uiRoot = (UIRoot)UnityEngine.Object.FindObjectOfType(typeof(UIRoot));
        if (uiRoot != null) {
            // Screens taller than 800/480 raise manualHeight so the width stays 480. For example,
            // 1080x2160 gives 960.
            if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(standardHeight) / standardWidth) {
                uiRoot.manualHeight = Mathf.RoundToInt(Convert.ToSingle(standardWidth) / Screen.width * Screen.height);
            } else {
                uiRoot.manualHeight = standardHeight;
            }
        }
    }




    /// <summary>
    /// Determines whether this instance is low profiler heavy.
    /// </summary>
    /// <returns><c>true</c> if this instance is low profiler heavy; otherwise, <c>false</c>.</returns>
    public static bool IsLowProfilerHeavy() {
        if (Screen.currentResolution.height < 350) {
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// Determines whether this instance is lower profiler normal.
    /// </summary>
    /// <returns><c>true</c> if this instance is lower profiler normal; otherwise, <c>false</c>.</returns>
    public static bool IsLowerProfilerNormal() {
        if (Screen.currentResolution.height < 860) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Determines whether this instance is special UI.
    /// 某些特殊手机做的处理
    /// </summary>
    /// <returns><c>true</c> if this instance is special UI; otherwise, <c>false</c>.</returns>
    public static bool IsSpecialUI() {
        if (GameBaseData.singleton.mobileModelId.Equals("MediaPad 10 FHD")) {
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// 获取掩码的值
    /// </summary>
    /// <returns>The flag value.</returns>
    /// <param name="value">Value.</param>
    /// <param name="index">Index.</param>
    public static int GetFlagValue(int value, int index) {
        // This returns bit index of value as 0 or 1.
        return value >> index & 0x1;
    }
    /// <summary>
    /// 设置flag
    /// </summary>
    /// <returns>The flag value.</returns>
    public static int SetFlagValue(int value, int index) {
        // Setting an already-set bit changes nothing. The index is masked to 0..31.
        return value | (1 << index);
    }

    /// <summary>
    /// 新手引导是否已全部完成
    /// </summary>
    /// <returns><c>true</c> if both tutorials are over; otherwise, <c>false</c>.</returns>
    public static bool IsTutorialOver() {
        if (jalriNor.Cs.Singleton<GameContext>.Instance.game_tutorial && jalriNor.Cs.Singleton<GameContext>.Instance.slot_tutorial) {
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// The dt base.
    /// </summary>
    public static DateTime dtBase = DateTime.Parse(DateTime.UtcNow.ToString("1970-01-01 00:00:00"));//时间原点
    /// <summary>
    /// Dates the time to millis.
    /// </summary>
    /// <returns>The time to millis.</returns>
    /// <param name="t">T.</param>
    public static double DateTimeToMillis(DateTime t) {
        return t.Subtract(dtBase).TotalMilliseconds;
    }

    /// <summary>
    /// Millses  to date time.
    /// </summary>
    /// <returns>The to date time.</returns>
    /// <param name="millis">Millis.</param>
    public static DateTime MillsToDateTime(double millis) {
        return dtBase.AddMilliseconds(millis);
    }

    /// <summary>
    /// Gets the material.
    /// </summary>
    /// <returns>The material.</returns>
    /// <param name="render">Render.</param>
    public static Material GetMaterial(Renderer render) {
        return render.sharedMaterial;
    }
}
