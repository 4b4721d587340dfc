/*
 * Converts Unity colors to and from packed 32-bit ARGB ints, to grayscale, and between RGB and
 * HSL. rgb2hsl returns hue in degrees from 0 to 360, with saturation and lightness from 0 to 1, as
 * the x, y and z of a Vector3. hsl2rgb takes the same ranges and quantises each channel to steps
 * of 1/255.
 */
using UnityEngine;
using ni.utils.math;

namespace ni.utils.color
{
	public static class ColorUtil
	{
		public static int toInt (Color color)
		{
			// The implicit conversion to Color32 turns the 0..1 float channels into bytes.
			Color32 color32 = color;
			
			int res = 0;
			// Alpha goes into the top byte, so opaque colors give a negative int; opaque white is
			// 0xFFFFFFFF, which is -1.
			res |= color32.a << 24;
			res |= color32.r << 16;
			res |= color32.g << 8;
			res |= color32.b;
		
			return res;
		}

		public static Color fromInt (int color)
		{
			// Masking with 0xff after each shift removes the sign extension that negative ints
			// bring.
			byte alpha = (byte)((color >> 24) & 0xff);
			byte red = (byte)((color >> 16) & 0xff);
			byte green = (byte)((color >> 8) & 0xff);
			byte blue = (byte)(color & 0xff);
			
			return new Color32(red, green, blue, alpha);
		}
		
		public static Color getGrayscaleColor (Color color)
		{
			float gray = color.grayscale;
			return new Color(gray, gray, gray, color.a);
		}
		
		public static Vector3 rgb2hsl(Color color)
		{ 
			float h = 0;  
			float s = 0;  
			float l = 0;  
		  
			float r = color.r;
			float g = color.g;
			float b = color.b; 
		  
			float max = Mathf.Max(r, Mathf.Max(g, b));  
			float min = Mathf.Min(r, Mathf.Min(g, b));  
		  
			// Hue  
			if (max == min)
			{ 
				h = 0f;
			}
			else if (max == r && g >= b)
			{
				// When red is the maximum, the hue lies between -60 and 60; adding 360 in the g <
				// b case wraps it into 300..360. Pure red (1,0,0) gives 0.
				h = 60 * (g - b) / (max - min);
			}
			else if (max == r && g < b)
			{
				h = 60 * (g - b) / (max - min) + 360;
			}
			else if (max == g)
			{
				h = 60 * (b - r) / (max - min) + 120;
			}
			else if (max == b)
			{
				h = 60 * (r - g) / (max - min) + 240;
			}  
		  
			// Luminance  
			l = (max + min) / 2;  
		  
			// Saturation  
			if (l == 0 || max == min)
			{ 
				// Zero lightness is black, and equal channels are grey; neither has saturation.
				s = 0f;
			}
			else if (0 < l && l <= 0.5f)
			{
				s = (max - min) / (max + min);
			}
			else if (l > 0.5f)
			{
				s = (max - min) / (2 - (max + min));
			}  
		  
			return new Vector3(h, s, l);
		} 
		
		public static Color hsl2rgb(float hue, float saturation, float light)
		{  
			int red;  
			int  green;  
			int blue;  
			float temp;  
			float t2;  
			float hk;  
			float[] color = new float[3];  
		  
			if (saturation == 0)
			{  
				// Grey case: all three channels equal the lightness, e.g. 0.5 gives 127.5, which
				// Mathf.Round takes to the even 128.
				red = (int)Mathf.Round(light * 255);  
				green = (int)Mathf.Round(light * 255);  
				blue = (int)Mathf.Round(light * 255);  
			}  
			else  
			{  
				if (light < 0.5f)
				{
					temp = light * (1 + saturation);
				}
				else
				{
					temp = (light + saturation) - (light * saturation);
				}  
					
				t2 = 2 * light - temp;  
				hk = hue / 360f; 
		  
				// Offsets of a third place red, green and blue on the hue circle. The loop wraps
				// each offset into 0..1 and then evaluates the piecewise HSL ramp.
				color[0] = hk + (1f/3f);  
				color[1] = hk;   
				color[2] = hk - (1f/3f);  
		  
				for (int i = 0; i < 3; i++)
				{  
					if (color[i] < 0)
					{
					   color[i]++;  
					}
					
					if (color[i] > 1)
					{
					   color[i]--;  
					}
					 
					if (color[i] * 6 < 1)
					{  
						color[i] = t2 + ((temp - t2) * 6f * color[i]);  
					}  
					else if ((color[i] * 2) < 1)
					{
						color[i] = temp;  
					}
					else if ((color[i] * 3) < 2)
					{
						color[i] = (t2 + ((temp - t2) * ((2f/3f) - color[i]) * 6f));  
					}
					else  
					{  
						color[i] = t2;  
					}  
				}  

				// Unlike the grey case, this truncates instead of rounding, e.g. 0.999*255 = 254.7
				// gives 254.
				red = (int)(color[0] * 255);  
				green = (int)(color[1] * 255);  
				blue = (int)(color[2] * 255);  
			}  
		  
			// The three-argument Color constructor sets alpha to 1.
			return new Color(red / 255f, green / 255f, blue / 255f);  
		}
	}
}
