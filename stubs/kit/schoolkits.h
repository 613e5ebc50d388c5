/*
 * schoolkits.h - stand-in for the robot kit's C header: the calls and constants used by the C
 * that the editor generates (CLanguage.cs) and by its completion list (RogicEditor.cs). The
 * calls are in libKitMD2013.a (kit calls, kitmd2013.c) and libm8Api.a (ATmega8 port, timer and
 * remote layer, m8api.c), built by build.sh. ATmega8, F_CPU 8 MHz.
 *
 * Pin map of this stand-in:
 *   output lines 1-6 = PB0-PB5, 7-9 = PD5-PD7; OUT1..OUT5 are lines 1-5, servo1..servo5 pulse
 *   lines 1-5, motor port 0/2/4/6 drives the line pair port+1 (forward), port+2 (reverse);
 *   inputs IN1..IN6 = PC0-PC5, IN7 = PD2 (also the IR remote receiver); board LED = PD4;
 *   Bluetooth remote on the UART (PD0, 9600 8N1).
 */
#ifndef SCHOOLKITS_H
#define SCHOOLKITS_H

/* Output ports: on, off, voice, setOut */
#define OUT1		1
#define OUT2		2
#define OUT3		3
#define OUT4		4
#define OUT5		5

/* Inputs as conditions: non-zero while the sensor's line is high */
#define IN1		getIn1()
#define IN2		getIn2()
#define IN3		getIn3()
#define IN4		getIn4()
#define IN5		getIn5()
#define IN6		getIn6()
#define IN7		getIn7()
#define in1		IN1
#define in2		IN2
#define in3		IN3
#define in4		IN4
#define in5		IN5
#define in6		IN6
#define in7		IN7

/* Motor directions: motor(port, dir, speed) */
#define DIR_CW		0
#define DIR_CCW		1
#define BRAKE		2	/* both lines on */
#define STOP		3	/* both lines off */
#define brake		BRAKE
#define stop		STOP

/* Remote keys, compared with REMOCON (switch(REMOCON) case labels).
 * IR remote (NEC frames on the remote port): command byte n of key n gives 0x0100 + n. */
#define REMOCON		getRemocon()
#define remocon1	0x0101
#define remocon2	0x0102
#define remocon3	0x0103
#define remocon4	0x0104
#define remocon5	0x0105
#define remocon6	0x0106
#define remocon7	0x0107
#define remocon8	0x0108
#define REMOCON1	remocon1
#define REMOCON2	remocon2
#define REMOCON3	remocon3
#define REMOCON4	remocon4
#define REMOCON5	remocon5
#define REMOCON6	remocon6
#define REMOCON7	remocon7
#define REMOCON8	remocon8
/* 5-key remote buttons */
#define BTN1		remocon1
#define BTN2		remocon2
#define BTN3		remocon3
#define BTN4		remocon4
#define BTN5		remocon5

/* Bluetooth pad: one bit per button of the 16-bit button word, in the pad's order */
#define PS2_SELECT	0x0001
#define PS2_L_SW	0x0002
#define PS2_R_SW	0x0004
#define PS2_START	0x0008
#define PS2_L_FF	0x0010
#define PS2_L_RR	0x0020
#define PS2_L_BB	0x0040
#define PS2_L_LL	0x0080
#define PS2_L_2		0x0100
#define PS2_R_2		0x0200
#define PS2_L_1		0x0400
#define PS2_R_1		0x0800
#define PS2_R_FF	0x1000
#define PS2_R_RR	0x2000
#define PS2_R_BB	0x4000
#define PS2_R_LL	0x8000

/* Kit calls (libKitMD2013.a). Speeds 0..15, servo positions 1..214 (0 = no pulse). */
void start(void);
void end(void);
void on(unsigned char portOut);
void off(unsigned char portOut);
void delay(volatile unsigned int msTime);
void ffspeed(unsigned char lSpd, unsigned char rSpd);
void bbspeed(unsigned char lSpd, unsigned char rSpd);
void motorspeed(unsigned char mode);
void motor(char mtPort, char mtDir, char mtSpd);
void motor1(signed char mtSpd);
void motor2(signed char mtSpd);
void motor3(signed char mtSpd);
void motor4(signed char mtSpd);
void wheel12(signed char mt1Spd, signed char mt2Spd);
void wheel34(signed char mt3Spd, signed char mt4Spd);
void servo1(unsigned char servoPos);
void servo2(unsigned char servoPos);
void servo3(unsigned char servoPos);
void servo4(unsigned char servoPos);
void servo5(unsigned char servoPos);
void voice(unsigned char portOut);
void sleep(volatile unsigned char time);
unsigned int rand(volatile unsigned char time);

#define START		start
#define END		end
#define ON		on
#define OFF		off
#define DELAY		delay
#define FFSPEED		ffspeed
#define BBSPEED		bbspeed
#define MOTORSPEED	motorspeed
#define MOTOR1		motor1
#define MOTOR2		motor2
#define MOTOR3		motor3
#define MOTOR4		motor4
#define SERVO1		servo1
#define SERVO2		servo2
#define SERVO3		servo3
#define SERVO4		servo4
#define SERVO5		servo5

#define doDcMotor	motor
#define doPortOn	on
#define doPortOff	off
#define timerstart	startCounter
#define timerend	endCounter
#define timecounter	timeCounter
#define ledonoff	ledOnOff
void doServoMotor(unsigned char servoNum, unsigned char servoPos);

/* ATmega8 layer (libm8Api.a) */
void initInput(void);
unsigned char getIn(unsigned char portIn);
unsigned char getIn1(void);
unsigned char getIn2(void);
unsigned char getIn3(void);
unsigned char getIn4(void);
unsigned char getIn5(void);
unsigned char getIn6(void);
unsigned char getIn7(void);

void initOutput(void);
void clearOut(void);
unsigned int getOutFlag(void);
void setOut(unsigned char portOut, unsigned char onOff);
void setMotor(unsigned char mtPort, unsigned char mtDir, unsigned char mtSpd);
void setOut1(unsigned char onOff);
void setOut2(unsigned char onOff);
void setOut3(unsigned char onOff);
void setOut4(unsigned char onOff);
void setOut5(unsigned char onOff);
void setOut6(unsigned char onOff);
void setOut7(unsigned char onOff);
void setOut8(unsigned char onOff);
void setOut9(unsigned char onOff);

void initRemocon(void);
unsigned int getRemocon(void);
void setRemoconPort(unsigned char portIn);

void initDelay(void);
void delayMs(unsigned int msTime);
void resetTime(void);
unsigned long getTime(void);
void setUserTimer(unsigned int msTime);
unsigned int getUserTimer(void);
void setMsecTimer(unsigned int msTime);
void setSecTimer(unsigned int secTime);
unsigned int getSecTimer(void);
void setSegment(unsigned char num);
void startCounter(void);
void endCounter(void);
unsigned long timeCounter(void);
void ledOnOff(unsigned char onOff);

#endif
