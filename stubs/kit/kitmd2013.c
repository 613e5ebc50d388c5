/*
 * kitmd2013.c - stand-in for the kit's library of calls (libKitMD2013.a) that the generated C
 * and the completion list use: start/end, port on/off, delay, motors, servos, voice, sleep and
 * rand, over the ATmega8 layer in m8api.c (libm8Api.a). Pin map in schoolkits.h.
 */
#define F_CPU 8000000UL
#include <avr/io.h>
#include <avr/interrupt.h>
#include <util/delay.h>
#include "schoolkits.h"

void setServo(unsigned char servoNum, unsigned char servoPos);

static unsigned char sSpeedMode;	/* 0 = full power, 1..15 = top speed */
static unsigned int sSeed;

void start(void)
{
	initInput();
	initOutput();
	initRemocon();
	initDelay();
	resetTime();
}

/* Stops motors, servos and outputs and keeps the board there. */
void end(void)
{
	clearOut();
	cli();
	for (;;)
		;
}

void on(unsigned char portOut)
{
	setOut(portOut, 1);
}

void off(unsigned char portOut)
{
	setOut(portOut, 0);
}

void delay(volatile unsigned int msTime)
{
	delayMs(msTime);
}

void sleep(volatile unsigned char time)
{
	while (time--)
		delayMs(1000);
}

/* Speed 0..15, scaled down to the top speed set by motorspeed. */
void motor(char mtPort, char mtDir, char mtSpd)
{
	unsigned char spd = (unsigned char)mtSpd;

	if (spd > 15)
		spd = 15;
	if (sSpeedMode)
		spd = (unsigned char)((spd * sSpeedMode + 14) / 15);
	setMotor((unsigned char)mtPort, (unsigned char)mtDir, spd);
}

void motorspeed(unsigned char mode)
{
	sSpeedMode = (mode > 15) ? 15 : mode;
}

static void motorSigned(char mtPort, signed char mtSpd)
{
	if (mtSpd < 0)
		motor(mtPort, DIR_CCW, -mtSpd);
	else
		motor(mtPort, DIR_CW, mtSpd);
}

void motor1(signed char mtSpd) { motorSigned(0, mtSpd); }
void motor2(signed char mtSpd) { motorSigned(2, mtSpd); }
void motor3(signed char mtSpd) { motorSigned(4, mtSpd); }
void motor4(signed char mtSpd) { motorSigned(6, mtSpd); }

void wheel12(signed char mt1Spd, signed char mt2Spd)
{
	motor1(mt1Spd);
	motor2(mt2Spd);
}

void wheel34(signed char mt3Spd, signed char mt4Spd)
{
	motor3(mt3Spd);
	motor4(mt4Spd);
}

/* Left wheel motor 1, right wheel motor 2, mounted facing each other. */
void ffspeed(unsigned char lSpd, unsigned char rSpd)
{
	motor(0, DIR_CW, lSpd);
	motor(2, DIR_CCW, rSpd);
}

void bbspeed(unsigned char lSpd, unsigned char rSpd)
{
	motor(0, DIR_CCW, lSpd);
	motor(2, DIR_CW, rSpd);
}

void servo1(unsigned char servoPos) { setServo(1, servoPos); }
void servo2(unsigned char servoPos) { setServo(2, servoPos); }
void servo3(unsigned char servoPos) { setServo(3, servoPos); }
void servo4(unsigned char servoPos) { setServo(4, servoPos); }
void servo5(unsigned char servoPos) { setServo(5, servoPos); }

void doServoMotor(unsigned char servoNum, unsigned char servoPos)
{
	setServo(servoNum, servoPos);
}

/* A 1 kHz tone for 300 ms on the port's line (a buzzer or sound module on that port). */
void voice(unsigned char portOut)
{
	unsigned int i;

	for (i = 0; i < 300; i++)
	{
		setOut(portOut, 1);
		_delay_us(500);
		setOut(portOut, 0);
		_delay_us(500);
	}
}

/* A number from 0 to time - 1 (0 to 65535 for time 0), seeded from the running time. */
unsigned int rand(volatile unsigned char time)
{
	sSeed ^= (unsigned int)getTime();
	sSeed = sSeed * 25173 + 13849;
	return time ? sSeed % time : sSeed;
}
