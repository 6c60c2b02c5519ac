/*
 * Static helpers for Unity game code: vector and quaternion math, side-of-line tests, Catmull-Rom
 * spline points, rounding, reflection calls, enum parsing, string and byte conversions,
 * scroll-rect centring and clock formatting. The methods keep no state and do not depend on each
 * other, except that RoundVector3 rounds each component through RoundFloat, so they can be called
 * in any order.
 */
using System;
using System.Reflection;

using UnityEngine;
using UnityEngine.UI;


public static class Utils {    
    public static Vector3 AbsVector(Vector3 vector)  {
        return new Vector3( Mathf.Abs(vector.x), Mathf.Abs (vector.y), Mathf.Abs (vector.z));		
    }
    
    
    /// <summary>
    /// Mathf.Sign returns 1 for zero, so 0 and 5 count as the same sign, while 0 and -3 do not.
    /// </summary>
    public static bool HaveTheSameSign(float fNumber1, float fNumber2) {
        if (Mathf.Sign(fNumber1) == Mathf.Sign(fNumber2)) { return true; }
        return false;
    }
    
    
    /// <summary>
    /// The curve runs from point2 at u = 0 to point3 at u = 1, and point1 and point4 only shape the
    /// tangents. At u = 1 the weights are 0, 0, 1, 0, and for any u they sum to 1.
    /// </summary>
    public static Vector3 CatmullInterpolation(Vector3 point1, Vector3 point2, Vector3 point3, Vector3 point4, float u) {
        float u2 = u * u;
        float u3 = u2 * u;
        float c1 = -0.5f * u3 + u2 - 0.5f * u;
        float c2 = 1.5f * u3 - 2.5f * u2 + 1f;
        float c3 = -1.5f * u3 + 2f * u2 + 0.5f * u;
        float c4 = 0.5f * u3 - 0.5f * u2;
        
        return c1 * point1 + c2 * point2 + c3 * point3 + c4* point4;
    }
    
    
    /// <summary>
    /// Atan2 takes the sine along n and the cosine, giving degrees in (-180, 180]. Example: v1 =
    /// right, v2 = forward, n = up makes the cross product (0,-1,0), so the result is atan2(-1, 0)
    /// = -90.
    /// </summary>
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n) {   
        return Mathf.Atan2(Vector3.Dot(n, Vector3.Cross(v1, v2)), Vector3.Dot(v1, v2)) * (180.0f / Mathf.PI);
    }
    
    
    public static void CallMethodFromName(object target, string methodName, object[] parameters) { 
        Type type       = target.GetType();
        MethodInfo mi   = type.GetMethod(methodName);
        
        mi.Invoke(target, parameters);
    }
        
    
    /// <summary>
    /// Uses a 2D cross product on x and z and ignores y. Example: line (0,0,0) to (0,0,1) with the
    /// point (-1,0,0) gives 1, so true; points on the line give 0, so false.
    /// </summary>
    public static bool IsLeft2D(Vector3 linePoint1, Vector3 linePoint2, Vector3 pointToCheck) {        
        return (linePoint2.x - linePoint1.x)*(pointToCheck.z - linePoint1.z) - (linePoint2.z - linePoint1.z)*(pointToCheck.x - linePoint1.x) > 0;
    }
    
    
    /// <summary>
    /// The cross product of the line direction and the normal points to the left side. With the
    /// normal set to up this agrees with IsLeft2D: forward × up = (-1,0,0).
    /// </summary>
    public static bool IsLeft(Vector3 linePoint1, Vector3 linePoint2, Vector3 pointToCheck, Vector3 planeNormal) {
        Vector3 crossResult = Vector3.Cross((linePoint2 - linePoint1), planeNormal);
        
        return Vector3.Dot(crossResult, (pointToCheck - linePoint1)) > 0;
    }
    
    
    /// <summary>
    /// Same value as IsLeft2D but without the threshold; its size is the line length times the
    /// point's distance from the line.
    /// </summary>
    public static float GetLeftCoef2D(Vector3 linePoint1, Vector3 linePoint2, Vector3 pointToCheck) {    
        return (linePoint2.x - linePoint1.x) * (pointToCheck.z - linePoint1.z) - (linePoint2.z - linePoint1.z) * (pointToCheck.x - linePoint1.x);
    }
    
    
    public static float GetLeftCoef(Vector3 linePoint1, Vector3 linePoint2, Vector3 pointToCheck, Vector3 planeNormal) {
        Vector3 crossResult = Vector3.Cross((linePoint2 - linePoint1), planeNormal);
        
        return Vector3.Dot(crossResult, (pointToCheck - linePoint1));
    }
    
    
    /// <summary>
    /// Example: 3.14159 with 2 digits gives 314.159, rounded to 314, then 3.14. Negative digit
    /// counts round to tens, hundreds and so on.
    /// </summary>
    public static float RoundFloat(float floatToRound, int decimalDigits) {
        var factor 			= Mathf.Pow(10, (float)decimalDigits);
		float localValue 	= floatToRound * factor;
		localValue 			= Mathf.Round(localValue);
			
		return localValue/factor;
    }
    
    
    /// <summary>
    /// Vector3 is a struct passed by value, so changing the parameter leaves the caller's vector
    /// unchanged.
    /// </summary>
    public static Vector3 RoundVector3(Vector3 vectorToRound, int decimalDigits) {
        vectorToRound.x = RoundFloat(vectorToRound.x, decimalDigits);
        vectorToRound.y = RoundFloat(vectorToRound.y, decimalDigits);
        vectorToRound.z = RoundFloat(vectorToRound.z, decimalDigits);
        
        return vectorToRound;
    }
    
    
    public static Vector2 FloorVector2(Vector2 vectorToFloor) {
        Vector2 result;
        
        result.x = Mathf.Floor(vectorToFloor.x);
        result.y = Mathf.Floor(vectorToFloor.y);
        
        return result;
    }
    
    
    public static Vector2 DivVector2(Vector2 dividend, Vector2 divisor) {
        return new Vector2(dividend.x / divisor.x, dividend.y / divisor.y);
    }
    
    
    /// <summary>
    /// Only nonzero values between -1 and 1 lose the first '0' character, so 0.5 becomes ".5" and
    /// -0.25 becomes "-.25". ToString uses the current culture.
    /// </summary>
    public static string FloatToStringWithoutFirstDigit(float floatValue) {
        bool isInOneRange = (floatValue > -1 && floatValue < 1 && floatValue != 0);
        if (isInOneRange) {
            string floatString 	= floatValue.ToString();
            int idx 			= floatString.IndexOf("0");
            if (idx > -1) {
                floatString = floatString.Remove(idx, 1);
            }
            
            return floatString;
        }
        
        return floatValue.ToString();
    }
    
    
    /// <summary>
    /// Only space characters count; a tab or any other character ends the scan, and an empty input
    /// returns an empty string.
    /// </summary>
    public static string GetBlanksSubstring(string inString) {        
        string blanksSubstring = string.Empty;
        for (int i = 0; i < inString.Length; i++) {            
            if (inString[i] == ' ') {
                blanksSubstring += " ";
            }
            else {
                break;
            }
        }
        
        return blanksSubstring;
    }
    
    
    /// <summary>
    /// These are the rotated forward, up and right axes, taken as rotation-matrix columns; they
    /// need a unit quaternion. The identity gives (0,0,1).
    /// </summary>
    public static Vector3 GetForwardVector(Quaternion quat) {
        return new Vector3(
            2 * (quat.x * quat.z + quat.w * quat.y), 
            2 * (quat.y * quat.z - quat.w * quat.x), 
            1 - 2 * (quat.x * quat.x + quat.y * quat.y));
    }
    
    
    public static Vector3 GetUpVector(Quaternion quat) {
        return new Vector3(
            2 * (quat.x * quat.y - quat.w * quat.z), 
            1 - 2 * (quat.x * quat.x + quat.z * quat.z), 
            2 * (quat.y * quat.z + quat.w * quat.x));
    }
    
    
    public static Vector3 GetRightVector(Quaternion quat) {
        return new Vector3(
            1 - 2 * (quat.y * quat.y + quat.z * quat.z), 
            2 * (quat.x * quat.y + quat.w * quat.z), 
            2 * (quat.x * quat.z - quat.w * quat.y));
    }
    
    /// <summary>
    /// IsDefined with a string matches member names exactly, so wrong case or numeric strings
    /// return false and leave the default value.
    /// </summary>
    public static bool TryParseEnum<T>(string valueToParse, out T returnValue) {
        returnValue = default (T);
        if (Enum.IsDefined(typeof(T), valueToParse)) {
            var enumConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof (T));
            returnValue = (T) enumConverter.ConvertFromString(valueToParse);	
            return true;
        }
        return false;
        
    }
    
    /// <summary>
    /// XORs each UTF-16 code unit with the low 16 bits of i; calling it again with the same i
    /// restores the input.
    /// </summary>
    public static string StringTransform(string s, int i) {        
        char[] charString = s.ToCharArray();        
        for (int c = 0; c < charString.Length; ++c) {
            charString[c] = (char) (charString[c] ^ i);
        }        
        return new string(charString);
    }
    
    /// <summary>
    /// Assumes equal-width items laid out from the content's left edge. Example: viewport 300,
    /// content 1000, item 3 of width 100 gives a centre of 350, and (350 - 150) / 700 ≈ 0.286.
    /// </summary>
    public static void CenterScrollrectOnItemHorizontal(ScrollRect scrollRect, Transform target, int childrenIdx, float childrenSize) {        
        float visibleWidth = (scrollRect.transform as RectTransform).rect.width;
		float contentWidth = scrollRect.content.rect.width;
		float scrollableWidth = contentWidth-visibleWidth;
		
		// Content no wider than the viewport has nothing to scroll, so it stays pinned at the
		// start.
		if (scrollableWidth <= 0) {
			scrollRect.horizontalNormalizedPosition = 0.0f;
			return;
		}
        
		float itemCenterX = ((float)childrenIdx+0.5f)*childrenSize;
        
        float newXPos = (itemCenterX - 0.5f * visibleWidth) / scrollableWidth;
        scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(newXPos);
    }    
    
    /// <summary>
    /// Copies raw UTF-16 code units, two bytes per char in machine byte order; GetString reverses
    /// this and expects an even byte count.
    /// </summary>
    public static byte[] GetBytes(string str) {
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    public static string GetString(byte[] bytes) {
        char[] chars = new char[bytes.Length / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
        return new string(chars);
    }
	
	/// <summary>
	/// Example: 3725 gives 62 minutes, 1 hour and 5 seconds, which prints "01:02:05"; hours above
	/// 99 print more digits.
	/// </summary>
	public static string SecondsToHoursMinSecs(int seconds) {
		int minutes = seconds/ 60;
		int hours = minutes / 60;
		int secondsTrimmed = seconds % 60;
		
		return string.Format("{0:00}",hours) + ":" + string.Format("{0:00}",minutes % 60) + ":" + string.Format("{0:00}",secondsTrimmed);
	}
}
